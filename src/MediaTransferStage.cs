/// <summary>
/// The stage a media transfer has reached, numbered from 0.
/// </summary>
public enum MediaTransferStage {
    Sort0,
    Sort1,
    Sort2,
    Sort3
}
