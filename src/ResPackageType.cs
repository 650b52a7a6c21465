/// <summary>
/// The resource packages that ResPackageUpdateTask fetches and unpacks into the program's folder.
/// </summary>
public enum ResPackageType
{
    IncUpdatePackage,
    DownloadPackage,
    LossLessCopyPackage,
    GNSDKPackage
}
