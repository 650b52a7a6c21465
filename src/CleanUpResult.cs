/// <summary>
/// The steps of the clean-up page: the start step, the analysis result (something to fix), the
/// clean-up done, an empty library and a library with nothing to fix.
/// </summary>
public enum CleanUpResult
{
    CleanUpiTunesPage,
    const_1,
    const_3,
    const_6,
    const_7
}
