/// <summary>
/// Callback receiving one ExportStatusType value from NewTunesGo.DeviceManagerUI.
/// </summary>
public delegate void ExportStatusChangedHandler(NewTunesGo.DeviceManagerUI.ExportStatusType exportStatus);
