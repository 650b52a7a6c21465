/*
 * Holds one track's metadata from an iTunes-style library and finds its artwork cache file. The
 * ItemSource constructor copies selected values from a source item; the rest keep their field
 * defaults until a setter runs. GetArtworkCachePath builds a cache path from the FileLibrary's two
 * strings, the artist and the bytes of the persistent id. HasArtwork and ReadArtworkItems both
 * depend on that path. ResolveMediaPath separately maps a missing media file path into the media
 * folder. Clone is a shallow copy, so clones share the same FileLibrary instance.
 */
using Syromex.iTunes;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using NewTunesGo;

public class ItunesTrack : ICloneable
{
	public ItunesTrack()
	{
	}

	/// <summary>
	/// Without a library, GetArtworkCachePath returns "" and no artwork is found.
	/// </summary>
	public ItunesTrack(FileLibrary library)
	{
		this.library = library;
	}

	/// <summary>
	/// Copies values from the source; fields it does not touch (file size, sample rate, duration,
	/// composer, lyrics and others) keep their initializers. The library is stored so artwork
	/// lookups can find the cache folder.
	/// </summary>
	public ItunesTrack(ItemSource source, FileLibrary library)
	{
		this.id = source.ao();
		this.genre = source.be();
		this.format = source.v();
		this.label = source.l();
		this.tempo = source.bf();
		this.modified = source.a4();
		this.lastPlayed = source.am();
		this.album = source.q();
		this.rating = source.ak();
		this.title = source.ax();
		this.description = source.a3();
		this.persistentId = source.a6();
		this.artist = source.ab();
		// The value from c() is narrowed to int by an explicit cast.
		this.trackNumber = (int)source.c();
		this.SetPlayCount(source.f());
		this.discNumber = source.i();
		this.isEnabled = source.bd();
		this.volume = source.bc();
		this.library = library;
		this.isEnabled = source.bd();
		this.SetKind(source.b(TrackField.Kind));
		this.SetFlags(source.bk());
		this.SetBitrate(source.bp());
		this.SetScore(source.a8());
		this.SetSkipCount(source.bo());
		this.SetYear(source.aj());
	}

	/// <summary>
	/// Returns filePath unchanged if it exists, if the media folder is empty, or if the path
	/// already contains the media folder. Otherwise it joins the last one, two and then three
	/// backslash-separated segments onto the media folder and returns the first that exists. For
	/// "D:\Old\Artist\Album\song.mp3" with folder "C:\Media", it tries C:\Media\song.mp3, then
	/// C:\Media\Album\song.mp3, then C:\Media\Artist\Album\song.mp3. If none exists, the last
	/// candidate built is returned, not the input.
	/// </summary>
	private string ResolveMediaPath(string filePath)
	{
		bool flag = File.Exists(filePath);
		string result;
		if (flag)
		{
			result = filePath;
		}
		else
		{
			string text = filePath;
			try
			{
				string text2 = ITunesLibraryHelper.MediaFolder();
				if (string.IsNullOrEmpty(text2))
				{
					result = text;
					return result;
				}
				if (text2.StartsWith("file://localhost/"))
				{
					text2 = text2.Replace("file://localhost/", "");
				}
				text2 = PathNormalizer.c(text2);
				DirectoryInfo directoryInfo = new DirectoryInfo(text2);
				// FullName makes the folder absolute, so the Contains test compares like with
				// like.
				text2 = directoryInfo.FullName;
				if (!filePath.Contains(text2))
				{
					string[] array = filePath.Split(new char[]
					{
						'\\'
					});
					// A path with no backslash gives one segment, so no candidate is built and the
					// original path is returned.
					if (array.Length > 1)
					{
						text = Path.Combine(text2, array[array.Length - 1]);
						if (File.Exists(text))
						{
							result = text;
							return result;
						}
					}
					if (array.Length > 2)
					{
						text = Path.Combine(text2, array[array.Length - 2]);
						text = Path.Combine(text, array[array.Length - 1]);
						if (File.Exists(text))
						{
							result = text;
							return result;
						}
					}
					if (array.Length > 3)
					{
						text = Path.Combine(text2, array[array.Length - 3]);
						text = Path.Combine(text, array[array.Length - 2]);
						text = Path.Combine(text, array[array.Length - 1]);
						if (File.Exists(text))
						{
							result = text;
							return result;
						}
					}
				}
			}
			catch
			{
			}
			result = text;
		}
		return result;
	}

	/// <summary>
	/// The accessors below read and write fields directly with no validation, so null, negative and
	/// out-of-range values are stored as given.
	/// </summary>
	public string GetTitle()
	{
		return this.title;
	}

	public void SetTitle(string value)
	{
		this.title = value;
	}

	public string GetStatus()
	{
		return this.status;
	}

	public void SetStatus(string value)
	{
		this.status = value;
	}

	public string GetAlbum()
	{
		return this.album;
	}

	public void SetAlbum(string value)
	{
		this.album = value;
	}

	public int GetId()
	{
		return this.id;
	}

	public void SetId(int value)
	{
		this.id = value;
	}

	public string GetArtist()
	{
		return this.artist;
	}

	public void SetArtist(string value)
	{
		this.artist = value;
	}

	public ulong GetFileSize()
	{
		return this.fileSize;
	}

	public void SetFileSize(ulong value)
	{
		this.fileSize = value;
	}

	public DateTime GetAdded()
	{
		return this.added;
	}

	public void SetAdded(DateTime value)
	{
		this.added = value;
	}

	public DateTime GetModified()
	{
		return this.modified;
	}

	public void SetModified(DateTime value)
	{
		this.modified = value;
	}

	public DateTime GetLastPlayed()
	{
		return this.lastPlayed;
	}

	public void SetLastPlayed(DateTime value)
	{
		this.lastPlayed = value;
	}

	public DateTime GetReleased()
	{
		return this.released;
	}

	public void SetReleased(DateTime value)
	{
		this.released = value;
	}

	public DateTime GetChecked()
	{
		return this.checkedDate;
	}

	public void SetChecked(DateTime value)
	{
		this.checkedDate = value;
	}

	public string GetGenre()
	{
		return this.genre;
	}

	public void SetGenre(string value)
	{
		this.genre = value;
	}

	public string GetFormat()
	{
		return this.format;
	}

	public void SetFormat(string value)
	{
		this.format = value;
	}

	public int GetRating()
	{
		return this.rating;
	}

	public void SetRating(int value)
	{
		this.rating = value;
	}

	public int GetPlayCount()
	{
		return this.playCount;
	}

	public void SetPlayCount(int value)
	{
		this.playCount = value;
	}

	public int GetSkipCount()
	{
		return this.skipCount;
	}

	public void SetSkipCount(int value)
	{
		this.skipCount = value;
	}

	public int GetYear()
	{
		return this.year;
	}

	public void SetYear(int value)
	{
		this.year = value;
	}

	public byte GetFlags()
	{
		return this.flags;
	}

	public void SetFlags(byte value)
	{
		this.flags = value;
	}

	public int GetBitrate()
	{
		return this.bitrate;
	}

	public void SetBitrate(int value)
	{
		this.bitrate = value;
	}

	public int GetSampleRate()
	{
		return this.sampleRate;
	}

	public void SetSampleRate(int value)
	{
		this.sampleRate = value;
	}

	public string GetComposer()
	{
		return this.composer;
	}

	public void SetComposer(string value)
	{
		this.composer = value;
	}

	public string GetDescription()
	{
		return this.description;
	}

	public void SetDescription(string value)
	{
		this.description = value;
	}

	public int GetDuration()
	{
		return this.duration;
	}

	public void SetDuration(int value)
	{
		this.duration = value;
	}

	public int GetTrackNumber()
	{
		return this.trackNumber;
	}

	public void SetTrackNumber(int value)
	{
		this.trackNumber = value;
	}

	public int GetDiscNumber()
	{
		return this.discNumber;
	}

	public void SetDiscNumber(int value)
	{
		this.discNumber = value;
	}

	public int GetTotalTracks()
	{
		return this.totalTracks;
	}

	public void SetTotalTracks(int value)
	{
		this.totalTracks = value;
	}

	public int GetTotalDiscs()
	{
		return this.totalDiscs;
	}

	public void SetTotalDiscs(int value)
	{
		this.totalDiscs = value;
	}

	public string GetKind()
	{
		return this.kind;
	}

	public void SetKind(string value)
	{
		this.kind = value;
	}

	public bool GetIsEnabled()
	{
		return this.isEnabled;
	}

	public void SetIsEnabled(bool value)
	{
		this.isEnabled = value;
	}

	public short GetVolume()
	{
		return this.volume;
	}

	public void SetVolume(short value)
	{
		this.volume = value;
	}

	public string GetGrouping()
	{
		return this.grouping;
	}

	public void SetGrouping(string value)
	{
		this.grouping = value;
	}

	public short GetTempo()
	{
		return this.tempo;
	}

	public void SetTempo(short value)
	{
		this.tempo = value;
	}

	public ulong GetPersistentId()
	{
		return this.persistentId;
	}

	public void SetPersistentId(ulong value)
	{
		this.persistentId = value;
	}

	public string GetLyrics()
	{
		return this.lyrics;
	}

	public void SetLyrics(string value)
	{
		this.lyrics = value;
	}

	public short GetStartOffset()
	{
		return this.startOffset;
	}

	public void SetStartOffset(short value)
	{
		this.startOffset = value;
	}

	public short GetStopOffset()
	{
		return this.stopOffset;
	}

	public void SetStopOffset(short value)
	{
		this.stopOffset = value;
	}

	public bool GetIsCompilation()
	{
		return this.isCompilation;
	}

	public void SetIsCompilation(bool value)
	{
		this.isCompilation = value;
	}

	public ushort GetBeatsPerMinute()
	{
		return this.beatsPerMinute;
	}

	public void SetBeatsPerMinute(ushort value)
	{
		this.beatsPerMinute = value;
	}

	public string GetSortTitle()
	{
		return this.sortTitle;
	}

	public void SetSortTitle(string value)
	{
		this.sortTitle = value;
	}

	public string GetSortArtist()
	{
		return this.sortArtist;
	}

	public void SetSortArtist(string value)
	{
		this.sortArtist = value;
	}

	public DateTime GetPurchased()
	{
		return this.purchased;
	}

	public void SetPurchased(DateTime value)
	{
		this.purchased = value;
	}

	public int GetPlays()
	{
		return this.plays;
	}

	public void SetPlays(int value)
	{
		this.plays = value;
	}

	public int GetScore()
	{
		return this.score;
	}

	public void SetScore(int value)
	{
		this.score = value;
	}

	public int GetLevel()
	{
		return this.level;
	}

	public void SetLevel(int value)
	{
		this.level = value;
	}

	public string GetCategory()
	{
		return this.category;
	}

	public void SetCategory(string value)
	{
		this.category = value;
	}

	public string GetLabel()
	{
		return this.label;
	}

	public void SetLabel(string value)
	{
		this.label = value;
	}

	/// <summary>
	/// Returns "" when there is no library, library.string_1 is empty or the artist is empty.
	/// Otherwise the path is "&lt;folder of string_2&gt;/Album
	/// Artwork/Cache/&lt;string_1&gt;/&lt;a&gt;/&lt;b&gt;/&lt;c&gt;/&lt;string_1&gt;-&lt;artist&gt;.itc2".
	/// </summary>
	public string GetArtworkCachePath()
	{
		bool flag = this.library == null;
		string result;
		if (flag)
		{
			result = "";
		}
		else
		{
			string str = this.library.string_1;
			if (string.IsNullOrEmpty(str))
			{
				result = "";
			}
			else
			{
				if (string.IsNullOrEmpty(this.GetArtist()))
				{
					result = "";
				}
				else
				{
					StringBuilder stringBuilder = new StringBuilder();
					FileInfo fileInfo = new FileInfo(this.library.string_2);
					stringBuilder.Append(fileInfo.Directory);
					stringBuilder.Append('/');
					stringBuilder.Append("Album Artwork");
					stringBuilder.Append('/');
					stringBuilder.Append("Cache");
					stringBuilder.Append('/');
					// BitConverter uses the machine's byte order; the array is reversed only when
					// byteOrder is LittleEndian.
					byte[] array = BitConverter.GetBytes(this.GetPersistentId());
					if (this.byteOrder == ByteOrder.LittleEndian)
					{
						Array.Reverse(array);
					}
					stringBuilder.Append(str);
					stringBuilder.Append('/');
					// Example: on a little-endian machine with no reversal, persistentId
					// 0x3A5F000000000000 gives array[7]=0x3A and array[6]=0x5F. The three levels
					// are then the low nibble of 0x3A (10), its high nibble (03) and the low
					// nibble of 0x5F (15): "10/03/15".
					stringBuilder.Append(string.Format("{0:D2}", (int)(array[7] & 15)));
					stringBuilder.Append('/');
					stringBuilder.Append(string.Format("{0:D2}", (int)(array[7] >> 4 & 15)));
					stringBuilder.Append('/');
					stringBuilder.Append(string.Format("{0:D2}", (int)(array[6] & 15)));
					StringBuilder stringBuilder2 = stringBuilder;
					object[] array2 = new object[4];
					array2[0] = '/';
					array2[1] = str;
					array2[2] = "-";
					array2[3] = this.GetArtist();
					stringBuilder2.Append(string.Concat(array2));
					stringBuilder.Append(".itc2");
					result = stringBuilder.ToString();
				}
			}
		}
		return result;
	}

	/// <summary>
	/// File.Exists returns false for "", so this is false whenever the path cannot be built.
	/// </summary>
	public bool HasArtwork()
	{
		string text = this.GetArtworkCachePath();
		return File.Exists(text);
	}

	/// <summary>
	/// Walks the cache file as a series of big-endian chunks. Each starts with an Int32 total size
	/// and a tag, and the payload of every "item" chunk is collected in file order. A missing file
	/// gives an empty list; any exception is written to Trace, and the items read so far are
	/// returned.
	/// </summary>
	public List<byte[]> ReadArtworkItems()
	{
		List<byte[]> list = new List<byte[]>();
		try
		{
			string text = this.GetArtworkCachePath();
			if (!File.Exists(text))
			{
				List<byte[]> result = list;
				return result;
			}
			using (FileStream fileStream = File.OpenRead(text))
			{
				using (ChunkReader bt = new ChunkReader(fileStream, ByteOrder.BigEndian))
				{
					long num = fileStream.Length;
					while (num > 0L)
					{
						int num2 = bt.ReadInt32();
						if (num2 <= 0)
						{
							break;
						}
						string strA = TagReader.a(bt);
						if (strA == "item")
						{
							// num3 is the item header length. Twelve bytes of it are counted as
							// already read, so the seek skips the rest. The payload is then num2 -
							// num3 bytes; for example, size 1000 with header 64 skips 52 bytes and
							// reads 936.
							int num3 = bt.ReadInt32();
							bt.BaseStream.Seek((long)(num3 - 12), SeekOrigin.Current);
							byte[] array = new byte[num2 - num3];
							bt.Read(array, 0, array.Length);
							list.Add(array);
						}
						else
						{
							// Other chunks are skipped whole, counting 8 bytes as already read.
							bt.BaseStream.Seek((long)(num2 - 8), SeekOrigin.Current);
						}
						// The remaining byte count drops by each chunk's declared size. A size of
						// zero or less ends the loop, and the items read so far are returned.
						num -= (long)num2;
					}
				}
			}
		}
		catch (Exception ex)
		{
			Trace.WriteLine(string.Format("analyse iTunes artworks error:{0}", ex));
		}
		return list;
	}

	/// <summary>
	/// MemberwiseClone copies field values, so the clone shares the library reference and the same
	/// string instances.
	/// </summary>
	object ICloneable.Clone()
	{
		return base.MemberwiseClone();
	}

	/// <summary>
	/// Null with the parameterless constructor, which disables all artwork lookups.
	/// </summary>
	private FileLibrary library;

	private string title = "";

	/// <summary>
	/// New tracks start in the Normal state, stored as the enum's name string.
	/// </summary>
	private string status = OperatorState.Normal.ToString();

	private string album = "";

	private string artist = "";

	private int id;

	private ulong fileSize;

	private DateTime added;

	private DateTime modified;

	private DateTime lastPlayed;

	private DateTime released;

	private DateTime checkedDate;

	private string genre = "";

	private string format = "";

	private int rating;

	private int playCount;

	private int skipCount;

	private int year;

	private byte flags;

	private int bitrate;

	private int sampleRate;

	private string composer = "";

	private string description = "";

	private int duration;

	private int trackNumber;

	private int discNumber;

	private int totalTracks;

	private int totalDiscs;

	/// <summary>
	/// Unlike title or album, kind and the later string fields start as null, so callers may see
	/// null rather than "".
	/// </summary>
	private string kind;

	/// <summary>
	/// Starts true, but the ItemSource constructor overwrites it with the source's value.
	/// </summary>
	private bool isEnabled = true;

	private short volume;

	private string grouping;

	private short tempo;

	/// <summary>
	/// Its bytes choose the three nibble folders of the artwork cache path.
	/// </summary>
	private ulong persistentId;

	private string lyrics;

	private short startOffset;

	private short stopOffset;

	private bool isCompilation;

	private ushort beatsPerMinute;

	private string sortTitle;

	private string sortArtist;

	private DateTime purchased;

	private int plays;

	private int score;

	private int level;

	private string category;

	private string label = "";

	/// <summary>
	/// Nothing in this class assigns byteOrder, so it keeps the enum's default value. It decides
	/// whether the persistent-id bytes are reversed in GetArtworkCachePath.
	/// </summary>
	private ByteOrder byteOrder;
}
