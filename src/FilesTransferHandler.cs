/// <summary>
/// Callback receiving an array of file paths, a MediaCategoryType and a DevicePlaylist2.
/// </summary>
public delegate void FilesTransferHandler(string[] filePaths, ZALRELIN.Device.MediaCategoryType mediaCategory, DevicePlaylist2 devicePlaylist);
