/*
 * Holds a media file's name and path, is shown by name in lists, and reads its creation time and
 * formatted size from disk only when first asked.
 */
using System.IO;

internal class MediaFile
{
	private string creationTime;

	private string size;

	private string fileName;

	private string filePath;

	public MediaFile()
	{
	}

	public MediaFile(string fileName, string filePath)
	{
		FileName = fileName;
		FilePath = filePath;
	}

	public override string ToString()
	{
		return FileName;
	}

	public string FileName
	{
		get
		{
			return fileName;
		}
		set
		{
			fileName = value;
		}
	}

	public string FilePath
	{
		get
		{
			return filePath;
		}
		set
		{
			filePath = value;
		}
	}

	public string CreationTime
	{
		get
		{
			// The value is cached after the first successful read; while the file is missing it
			// stays empty and is looked up again on the next get.
			if (string.IsNullOrEmpty(creationTime))
			{
				FileInfo fileInfo = new FileInfo(FilePath);
				if (fileInfo.Exists)
				{
					creationTime = fileInfo.CreationTime.ToString("yyyy-MM-dd HH:mm:ss");
				}
			}
			return creationTime;
		}
	}

	public string Size
	{
		get
		{
			if (string.IsNullOrEmpty(size))
			{
				FileInfo fileInfo = new FileInfo(FilePath);
				if (fileInfo.Exists)
				{
					size = DpiScaler.FormatSize(fileInfo.Length);
				}
			}
			return size;
		}
	}
}
