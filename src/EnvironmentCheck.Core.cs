// The other half of EnvironmentCheck: whether the resource server has a newer LossLessCopy package.
public static partial class EnvironmentCheck
{
    public static bool NeedsUpdate()
    {
        return ResPackageUpdateTask.NeedsUpdate("LossLessCopy");
    }
}
