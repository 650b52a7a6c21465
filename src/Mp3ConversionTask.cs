/*
 * Wraps the conversion of one or more audio files into a task item. The constructor stores the
 * file list and track model. NeedsConversion decides by file extension whether a file needs
 * converting. ConvertToMp3 builds options that point at a dedicated convert folder, hands them to
 * a ConversionTaskItem and returns its output path, logging either outcome. Progress from that
 * item is re-raised as this task's progress, and ReleaseResources disposes the item held in
 * conversionTask before the base cleanup.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using ZALRELIN.Conversion;
using ZALRELIN.TaskManagement;

public partial class Mp3ConversionTask : TaskItem
{
	public Mp3ConversionTask(string[] files, TrackListModel trackListModel)
	{
		sourceFiles = files;
		trackList = trackListModel;
		fileCount = files.Length;
	}

	private bool NeedsConversion(string filePath)
	{
		// True only when the extension, compared case-insensitively through ToUpper, appears in
		// the open filter but not in the iTunes filter.
		return MediaConstants.AudioOpenFilter.ToUpper().Contains(Path.GetExtension(filePath).ToUpper()) && !MediaConstants.ItunesAudioFilter.ToUpper().Contains(Path.GetExtension(filePath).ToUpper());
	}

	private string GetConvertFolder()
	{
		string text = Path.Combine(ITunesLibraryHelper.MediaFolder(), "GarbeMexMusic-Convert");
		DirectoryInfo directoryInfo = new DirectoryInfo(text);
		// The folder is created on demand, so callers always get a path to an existing directory.
		if (!directoryInfo.Exists)
		{
			directoryInfo.Create();
		}
		return text;
	}

	private bool ConvertToMp3(string filePath, out string outputPath)
	{
		try
		{
            bool b = false;
            // An out parameter must be assigned on every path, so it starts empty and stays empty
            // when conversion fails.
            outputPath = string.Empty;
            ConversionOptions audioInfo = new AudioConverterOptions();
            audioInfo.a().a(CodecNames.e("MP3 "));
            audioInfo.a().e(44100);
            audioInfo.a().f(2);
            audioInfo.a().d(128000);
            audioInfo.a().c(CodecNames.e("MP3 "));
            audioInfo.a().a(((AppPaths)AppServices.a).m().f());
            audioInfo.a(GetConvertFolder());
            // The field keeps the latest item so ReleaseResources can dispose it later.
            conversionTask = new ConversionTaskItem(filePath, audioInfo);
            // The handler is attached before w() is called, so progress reported from then on
            // reaches OnConversionProgressChanged.
            conversionTask.cm(OnConversionProgressChanged);
            conversionTask.w();
            // Both branches log under the same key and differ only in the state text.
            if (!conversionTask.a6())
            {
                b = false;
                string logKey = string.Format("{0}{1}", "Convert_Music_", "Complete");
                DataCollectLogger.WriteLog(logKey, DataCollectLogger.MakePair("Convert_Music_State", "Converter failed"));
            }
            else
            {
                outputPath = conversionTask.q();
                b = true;
                string logKey = string.Format("{0}{1}", "Convert_Music_", "Complete");
                DataCollectLogger.WriteLog(logKey, DataCollectLogger.MakePair("Convert_Music_State", "Converter Success"));
            }
            return b;
        }
		catch (Exception value)
		{
			// Any exception becomes a false result with an empty output path.
			Logger.b("ImportPcMediaTask ConvertToMp3 Error:", value);
			outputPath = string.Empty;
			return false;
		}
	}

    public bool IsChecked
    {
        get
        {
            return isChecked;
        }
        set
        {
            isChecked = value;
            // The event is raised on every assignment, even when the value does not change.
            OnCheckedChanged(new TaskEventArgs2(this));
        }
    }

    private void OnConversionProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        // Only the percentage is passed on; the flags argument is always null.
        OnProgressChanged(new ProgressWithFlagsEventArgs(e.ProgressPercentage, null));
    }

	public override void ReleaseResources()
	{
		if (conversionTask != null)
		{
			conversionTask.Dispose();
		}
		base.ReleaseResources();
	}
}
