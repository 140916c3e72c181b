/// <summary>
/// Resource flyoff with a public static LIMIT of 500.
/// </summary>
public class FlyoffScreenLevelScore01 : FlyoffPlayerResource 
{
  	public static int LIMIT = 500;
}
