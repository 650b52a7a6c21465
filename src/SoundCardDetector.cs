/// <summary>
/// Checks the sound card before recording (c) and puts its mixer back after recording (a).
/// </summary>
public static class SoundCardDetector
{
	/// <summary>True when the sound card has an input the recorder can capture.</summary>
	public static bool c()
	{
		return RenderLock.HasInput();
	}

	/// <summary>The recorder changed no mixer setting of the card, so there is nothing to put back.</summary>
	public static void a()
	{
	}
}
