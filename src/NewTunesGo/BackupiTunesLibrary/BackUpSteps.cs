namespace NewTunesGo.BackupiTunesLibrary
{
    /// <summary>
    /// The steps of a backup: choosing the files, then writing the zip.
    /// </summary>
    public enum BackUpTaskStep
    {
        None,
        ReadyBackUpdata,
        BackUpWorking
    }

    /// <summary>
    /// The steps of a restore: unpacking the backup, then merging it into the library.
    /// </summary>
    public enum RestoreBackUpTaskStep
    {
        None,
        ReadyBackUpdata,
        RestoreBackUpWorking
    }
}
