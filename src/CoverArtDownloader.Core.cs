/// <summary>
/// The work of the cover download: the tags were read from the file when the task was made; a file
/// without a cover gets one searched online by its artist, album and title.
/// </summary>
public partial class CoverArtDownloader
{
	protected override bool Execute(object state)
	{
		// Reading the tags is the preparation band (5 to 25); the search fills 60 to 90.
		base.ReportProgress(25);
		bool found = this.SearchCovers();
		base.ReportProgress(100);
		return found && !base.cl();
	}
}
