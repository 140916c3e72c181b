/// <summary>
/// Downward text flyoff variant with no behaviour of its own.
/// </summary>
public class FlyoffTextDownPaddle : FlyoffTextDown 
{
}
