/// <summary>
/// Callback receiving one Device3 and returning nothing.
/// </summary>
public delegate void SettingsActionHandler(Device3 sourceDevice);
