/// <summary>
/// Where the activation window keeps the trial date: the value TrialDateRegistryKeyName under
/// HKEY_CURRENT_USER\ RegistryPath + the app id.
/// </summary>
internal static class SimpleWin
{
	public const string RegistryPath = @"Software\SimpleWin\";
	public const string TrialDateRegistryKeyName = "TrialDate";
}
