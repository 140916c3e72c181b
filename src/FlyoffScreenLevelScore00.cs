/// <summary>
/// Resource flyoff with a public static LIMIT of 200.
/// </summary>
public class FlyoffScreenLevelScore00 : FlyoffPlayerResource 
{
  	public static int LIMIT = 200;
}
