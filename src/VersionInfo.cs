/// <summary>
/// The version of the player build, as shown on the version labels.
/// </summary>
public static class VersionInfo
{
	public const string BundleVersion = "1.0";
}
