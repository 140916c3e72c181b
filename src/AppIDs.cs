/// <summary>
/// Ad-network app ids and keys. The real keys are not part of this source: these are placeholders.
/// </summary>
public static class AppIDs
{
	public const string TapjoyID = "tapjoy-app-id";
	public const string TapjoySecretKey = "tapjoy-secret-key";
	public const string FyberAppID = "fyber-app-id";
	public const string FyberSecurityKey = "fyber-security-key";
}
