/// <summary>
/// Off is 0 and On is 1, so an unset value reads as Off.
/// </summary>
public enum ToggleState {
    Off,
    On
}
