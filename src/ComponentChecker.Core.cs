// The other half of ComponentChecker: whether the resource server has a newer DownloadRes package.
public static partial class ComponentChecker
{
    public static bool NeedsUpdate()
    {
        return ResPackageUpdateTask.NeedsUpdate("DownloadRes");
    }
}
