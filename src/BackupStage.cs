/// <summary>
/// Four backup stages numbered 0 to 3 in declaration order.
/// </summary>
public enum BackupStage {
    Backup0,
    Backup1,
    Backup2,
    Backup3
}
