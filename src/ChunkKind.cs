/// <summary>
/// Five uint-backed kinds, 0 to 4, passed to IComStreamSink.SeekStream.
/// </summary>
public enum ChunkKind : uint {
    Kind0,
    Kind1,
    Kind2,
    Kind3,
    Kind4
}
