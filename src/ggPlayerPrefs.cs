/// <summary>
/// Holds the key name USERNAME as a string constant.
/// </summary>
public static class ggPlayerPrefs
{
	public const string USERNAME = "USERNAME";
}
