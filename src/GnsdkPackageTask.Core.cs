// The other half of GnsdkPackageTask: whether the resource server has a newer GNSDK package.
public static partial class GnsdkPackageTask
{
    public static bool NeedsUpdate()
    {
        return ResPackageUpdateTask.NeedsUpdate("GNSDK");
    }
}
