/*
 * Holds the fixed data shared by the media views: column names with their widths, open-dialog
 * filters, extension lists, localization keys paired with default text, and a per-device flag
 * table. Filter strings pass through AnyCase during type initialization. The fields that call
 * ML.GetText are evaluated once, when the class is first used. Most string fields are not
 * readonly, so any code can reassign them. FlagsByKey is one static dictionary shared by every
 * caller, and IsFlagged only reads it.
 */
using System.Collections.Generic;
using WUL.Localization;

internal class MediaConstants
{
	/// <summary>
	/// Every column list starts with Name and the same second entry. Podcast and audiobook lists
	/// have eight entries; the rest have seven.
	/// </summary>
	public static readonly string[] MusicColumns = new string[7]
	{
		"Name",
		"iCloud",
		"Time",
		"Artist",
		"Album",
		"Genre",
		"Size"
	};

	/// <summary>
	/// The music file, TV show, album and movie lists share their first five entries and differ
	/// only in the last two.
	/// </summary>
	public static readonly string[] MusicFileColumns = new string[7]
	{
		"Name",
		"iCloud",
		"Time",
		"Size",
		"Format",
		"Genre",
		"Year"
	};

	public static readonly string[] TvShowColumns = new string[7]
	{
		"Name",
		"iCloud",
		"Time",
		"Size",
		"Format",
		"Show",
		"Season"
	};

	public static readonly string[] AlbumColumns = new string[7]
	{
		"Name",
		"iCloud",
		"Time",
		"Size",
		"Format",
		"Genre",
		"Album"
	};

	/// <summary>
	/// Podcast and audiobook lists put a type-specific name third, before Time, and end with
	/// ReleaseDate plus one more entry.
	/// </summary>
	public static readonly string[] PodcastColumns = new string[8]
	{
		"Name",
		"iCloud",
		"Podcast",
		"Time",
		"Size",
		"Format",
		"ReleaseDate",
		"Description"
	};

	public static readonly string[] AudiobookColumns = new string[8]
	{
		"Name",
		"iCloud",
		"Collection",
		"Time",
		"Size",
		"Format",
		"ReleaseDate",
		"Author"
	};

	public static readonly string[] MovieColumns = new string[7]
	{
		"Name",
		"iCloud",
		"Time",
		"Size",
		"Format",
		"Author",
		"Rating"
	};

	/// <summary>
	/// Has Artist and Album like MusicColumns, but places them after Size and adds Composer last.
	/// </summary>
	public static readonly string[] ComposerColumns = new string[7]
	{
		"Name",
		"iCloud",
		"Time",
		"Size",
		"Artist",
		"Album",
		"Composer"
	};

	/// <summary>
	/// Each width list has one entry more than the column list of the same name: eight widths for
	/// the seven music columns, nine for the eight podcast columns.
	/// </summary>
	public static readonly int[] MusicColumnWidths = new int[8] { 240, 30, 60, 130, 140, 80, 70, 100 };

	/// <summary>
	/// MusicColumnWidths and MusicFileColumnWidths start at 240, while every other width list
	/// starts at 222.
	/// </summary>
	public static readonly int[] MusicFileColumnWidths = new int[8] { 240, 30, 80, 80, 90, 80, 80, 100 };

	public static readonly int[] TvShowColumnWidths = new int[8] { 222, 30, 65, 65, 70, 80, 80, 100 };

	/// <summary>
	/// Differs from TvShowColumnWidths only at index 6, which is 200 instead of 80.
	/// </summary>
	public static readonly int[] AlbumColumnWidths = new int[8] { 222, 30, 65, 65, 70, 80, 200, 100 };

	public static readonly int[] PodcastColumnWidths = new int[9] { 222, 30, 120, 60, 60, 60, 90, 100, 100 };

	public static readonly int[] AudiobookColumnWidths = new int[9] { 222, 30, 70, 60, 60, 60, 80, 150, 100 };

	public static readonly int[] MovieColumnWidths = new int[9] { 222, 30, 60, 60, 60, 100, 60, 100, 100 };

	public static readonly int[] ComposerColumnWidths = new int[8] { 222, 30, 70, 70, 100, 150, 100, 100 };

	/// <summary>An open dialog's filter whose patterns match lower-case names too: Mono's dialog matches case.</summary>
	private static string AnyCase(string filter)
	{
		// Appends a lower-case copy of everything after the first bar, so {0}(*.MP3)|*.MP3 becomes
		// {0}(*.MP3)|*.MP3;*.mp3. With no bar, IndexOf gives -1, and the whole filter is copied in
		// lower case.
		return filter + ";" + filter.Substring(filter.IndexOf('|') + 1).ToLowerInvariant();
	}

	/// <summary>
	/// The {0} before the bracket is left for a later string.Format to fill with the label. After
	/// AnyCase, the seventeen audio patterns appear in upper case and then in lower case.
	/// </summary>
	public static readonly string AudioOpenFilter = AnyCase("{0}(*.AC3;*.MKA;*.FLAC;*.OGG;*.APE;*.MP2;*.WMA;*.AMR;*.MP3;*.AAC;*.M4A;*.WAV;*.AIF;*.AIFF;*.M4B;*.M4R;*.M4P)|*.AC3;*.MKA;*.FLAC;*.OGG;*.APE;*.MP2;*.WMA;*.AMR;*.MP3;*.AAC;*.M4A;*.WAV;*.AIF;*.AIFF;*.M4B;*.M4R;*.M4P");

	/// <summary>
	/// Holds the seventeen AudioOpenFilter extensions plus .AU, .MPA, .3G2 and .CUE. All are upper
	/// case with a leading dot, so an ordinal comparison needs an upper-cased extension.
	/// </summary>
	public static readonly string[] AudioExtensions = new string[21]
	{
		".MP3", ".AAC", ".AC3", ".APE", ".AIF", ".AIFF", ".AMR", ".AU", ".FLAC", ".M4A",
		".MKA", ".MPA", ".MP2", ".OGG", ".WAV", ".WMA", ".3G2", ".M4R", ".CUE", ".M4B",
		".M4P"
	};

	/// <summary>
	/// Of these fourteen, only .3GS is absent from VideoOpenFilter, which lists many more types.
	/// </summary>
	public static readonly string[] VideoExtensions = new string[14]
	{
		".MP4", ".M4V", ".3GP", ".MPEG", ".MPG", ".DAT", ".AVI", ".MOV", ".ASF", ".WMV",
		".VOB", ".MKV", ".FLV", ".3GS"
	};

	/// <summary>
	/// Twenty-seven video patterns, doubled by AnyCase into upper and lower case, with {0} left for
	/// the label.
	/// </summary>
	public static readonly string VideoOpenFilter = AnyCase("{0}(*.3G2;*.3GPP;*.TS;*.TP;*.TRP;*.M2TS;*.MTS;*.DV;*.MOD;*.F4V;*.NSV;*.DIVX;*.WMV;*.ASF;*.RM;*.RMVB;*.MPG;*.MPEG;*.3GP;*.MOV;*.MP4;*.M4V;*.AVI;*.DAT;*.MKV;*.FLV;*.VOB)|*.3G2;*.3GPP;*.TS;*.TP;*.TRP;*.M2TS;*.MTS;*.DV;*.MOD;*.F4V;*.NSV;*.DIVX;*.WMV;*.ASF;*.RM;*.RMVB;*.MPG;*.MPEG;*.3GP;*.MOV;*.MP4;*.M4V;*.AVI;*.DAT;*.MKV;*.FLV;*.VOB");

	/// <summary>
	/// The label part shows *.*, while the pattern after the bar lists every audio and video
	/// extension of the two filters above.
	/// </summary>
	public static readonly string AllMediaOpenFilter = AnyCase("{0}(*.*)|*.AC3;*.MKA;*.FLAC;*.OGG;*.APE;*.MP2;*.WMA;*.AMR;*.MP3;*.AAC;*.M4A;*.M4P;*.WAV;*.AIF;*.AIFF;*.M4B;*.M4R;*.3G2;*.3GPP;*.TS;*.TP;*.TRP;*.M2TS;*.MTS;*.DV;*.MOD;*.F4V;*.NSV;*.DIVX;*.WMV;*.ASF;*.RM;*.RMVB;*.MPG;*.MPEG;*.3GP;*.MOV;*.MP4;*.M4V;*.AVI;*.DAT;*.MKV;*.FLV;*.VOB");

	/// <summary>
	/// Eight audio patterns, all also in AudioOpenFilter; AnyCase adds their lower-case copies.
	/// </summary>
	public static readonly string ItunesAudioFilter = AnyCase("{0}(*.MP3;*.M4A;*.M4B;*.M4P;*.M4R;*.AAC;*.WAV;*.AIF)|*.MP3;*.M4A;*.M4B;*.M4P;*.M4R;*.AAC;*.WAV;*.AIF");

	/// <summary>
	/// Five video patterns; M4P also appears in the audio filter above.
	/// </summary>
	public static readonly string ItunesVideoFilter = AnyCase("{0}(*.MP4;*.3GP;*.M4V;*.MOV;*.M4P)|*.MP4;*.3GP;*.M4V;*.MOV;*.M4P");

	/// <summary>
	/// Holds the twelve patterns of the two filters above, with M4P, which both contain, listed
	/// once.
	/// </summary>
	public static readonly string ItunesMediaFilter = AnyCase("{0}(*.MP3;*.M4A;*.M4B;*.M4R;*.AAC;*.WAV;*.AIF;*.MP4;*.3GP;*.M4V;*.MOV;*.M4P)|*.MP3;*.M4A;*.M4B;*.M4R;*.AAC;*.WAV;*.AIF;*.MP4;*.3GP;*.M4V;*.MOV;*.M4P");

	/// <summary>
	/// The first sixteen AudioOpenFilter patterns in the same order, then MP4, 3GP, M4V, MOV and
	/// M4P, 21 in all.
	/// </summary>
	public static readonly string AllPlayableFilter = AnyCase("{0}(*.AC3;*.MKA;*.FLAC;*.OGG;*.APE;*.MP2;*.WMA;*.AMR;*.MP3;*.AAC;*.M4A;*.WAV;*.AIF;*.AIFF;*.M4B;*.M4R;*.MP4;*.3GP;*.M4V;*.MOV;*.M4P)|*.AC3;*.MKA;*.FLAC;*.OGG;*.APE;*.MP2;*.WMA;*.AMR;*.MP3;*.AAC;*.M4A;*.WAV;*.AIF;*.AIFF;*.M4B;*.M4R;*.MP4;*.3GP;*.M4V;*.MOV;*.M4P");

	/// <summary>
	/// Semicolon-separated with dots but no asterisks, so it has the form of AudioExtensions
	/// entries rather than of filter patterns.
	/// </summary>
	public static readonly string ExtraAudioExtensions = ".FLAC;.APE";

	/// <summary>
	/// Each field holding an INF_ key is followed by a field with English text. Nothing in code
	/// ties a pair together, so a rename or rewording must touch both.
	/// </summary>
	public static readonly string DeleteAllPlaylistsKey = "INF_DeleteAllPlayList";

	public static readonly string DeleteAllPlaylistsPrompt = "Are you sure you want to delete the selected playlists(songs in this playlist will not be deleted)?";

	public static readonly string MusicFilesKey = "INF_MusicFiles";

	public static readonly string MusicFilesLabel = "Music files";

	public static readonly string AllMusicAndVideosKey = "INF_AllMusicAndVideos";

	public static readonly string AllMusicAndVideosLabel = "All Music and Videos";

	public static readonly string VideoFilesKey = "INF_VideoFiles";

	public static readonly string VideoFilesLabel = "Video Files";

	/// <summary>
	/// From here the key and text fields are plain statics, not readonly, so other code can
	/// overwrite them at run time.
	/// </summary>
	public static string RebuildScanningTextKey = "INF_RebuildScanningText";

	public static string ScanningText = "Scanning…";

	public static string RebuildScanCancelledKey = "INF_RebuildScanCancelled";

	public static string ScanCancelledText = "Scan Cancelled";

	public static string RescanItunesKey = "INF_RescaniTunes";

	/// <summary>
	/// Carries markup: the word sits inside an a element, as in OneFileCopiedLinkText below.
	/// </summary>
	public static string RescanLinkText = "<a>Rescan.</a>";

	public static string RebuildScanCompleteKey = "INF_RebuildScanComplete";

	public static string ScanCompleteText = "Scan complete!";

	public static string MatchItunesNoFileResultKey = "INF_MatchiTunesNoFileResult";

	public static string ScanCompleteNoTransferText = "Scan complete. No file needs to be transferred.";

	public static string RebuildScanDoneContextKey = "INF_RebuildScanDoneContext";

	/// <summary>
	/// Takes one string.Format argument, which lands inside a colored font element whose color
	/// attribute is unquoted.
	/// </summary>
	public static string SingleFileCopyNeededText = "File (<font face=\"Segoe UI\" color=#23d751>{0}</font>) need to be copied to iTunes library. ";

	/// <summary>
	/// Holds the same string as RebuildScanDoneContextKey, so both names refer to one key.
	/// </summary>
	public static string RebuildScanDonePluralContextKey = "INF_RebuildScanDoneContext";

	public static string PluralFileCopyNeededText = "Files (<font face=\"Segoe UI\" color=#23d751>{0}</font>) need to be copied to iTunes library. ";

	public static string CopyToItunesKey = "INF_CopyToiTunes";

	public static string CopyToItunesLabel = "Copy to iTunes.";

	public static string RebuildCopyCancelledKey = "INF_RebuildCopyCancelled";

	public static string CopyCancelledText = "Copy cancelled";

	public static string RebuildNeedCopyFileTextKey = "INF_RebuildNeedCopyFileText";

	/// <summary>
	/// Unlike its neighbors, this text writes its markup as HTML entities such as &amp;lt; and
	/// &amp;quot; instead of literal tags.
	/// </summary>
	public static string FilesCopiedToItunesText = "&lt;font color = &quot;#23d751&quot;&gt;{0}&lt;/font&gt; files have been copied to iTunes.";

	public static string CopyToItunesFilesCancelKey = "INF_CopyToiTunesFilesCancel";

	public static string OneFileCopiedLinkText = " 1 file has been copied to your iTunes library. <a>Rescan</a>";

	public static string CopyCompleteKey = "INF_CopyComplete";

	public static string CopyCompleteText = "Copy complete!";

	/// <summary>
	/// The trailing space is part of the key, so this differs from RebuildCopySuccessFileAltKey and
	/// RebuildCopySuccessFileThirdKey, which equal each other.
	/// </summary>
	public static string RebuildCopySuccessFileKey = "INF_RebuildCopySuccessfullyFile ";

	public static string FilesCopySuccessText = " <font face=\"Segoe UI\" color=#23d751>{0}</font> files have been successfully copied to iTunes.";

	public static string RebuildCopySuccessFileAltKey = "INF_RebuildCopySuccessfullyFile";

	/// <summary>
	/// Same text as FilesCopySuccessText; the plain variant below differs only by lacking the
	/// leading space.
	/// </summary>
	public static string FilesCopySuccessAltText = " <font face=\"Segoe UI\" color=#23d751>{0}</font> files have been successfully copied to iTunes.";

	/// <summary>
	/// Ends in a space, which is part of the key string.
	/// </summary>
	public static string ActiveCopyToItunesFileFinishedKey = "INF_ActiveCopyToiTunesFileFinished ";

	public static string SingleFileCopySuccessText = " <font face=\"Segoe UI\" color=#23d751>{0}</font> file has been successfully copied to iTunes.";

	public static string RebuildCopySuccessFileThirdKey = "INF_RebuildCopySuccessfullyFile";

	public static string FilesCopySuccessPlainText = "<font face=\"Segoe UI\" color=#23d751>{0}</font> files have been successfully copied to iTunes.";

	public static string RebuildNoFileNeedTransferredKey = "INF_RebuildNoFileNeedTransferred";

	public static string NoFilesTransferredText = "No files needs to be transferred.";

	public static string CopyToItunesFileErrorFinishedKey = "INF_CopyToiTunesFileErrorFinished";

	/// <summary>
	/// Argument zero fills the second, differently colored font element; the count of one is
	/// written into the text itself.
	/// </summary>
	public static string OneFileCopiedFailedText = " <font face=\"Segoe UI\" color=#23d751>1</font> file have been successfully copied to iTunes, <font face=\"Segoe UI\" color=#87e500>{0}</font> failed.";

	public static string CopyToItunesFilesErrorFinishedKey = "INF_CopyToiTunesFilesErrorFinished";

	/// <summary>
	/// Takes two format arguments: {0} inside the font element and {1} as plain text after it.
	/// </summary>
	public static string FilesCopiedFailedText = "<font face=\"Segoe UI\" color=#23d751>{0}</font> files have been successfully copied to iTunes, {1} failed.";

	public static string RebuildCopyingFilesKey = "INF_RebuildCopyingFiles";

	public static string CopyingFilesText = "Copying files…";

	public static string CopyYourIDeviceToItunesKey = "INF_CopyYourIDeviceToiTunes";

	public static string CopyDeviceToItunesText = "Copy <font color='#23d751'>{0}</font> to iTunes";

	public static readonly string DeleteSingleMusicKey = "INF_DeleteSingleMusic";

	public static readonly string DeleteSingleMusicPrompt = "Are you sure you want to delete the selected song on {0}?";

	/// <summary>
	/// DeleteMusicsKey, RemoveMusicsKey, RemoveMediasKey and DeleteMediasKey all end in a space
	/// that is part of the key.
	/// </summary>
	public static readonly string DeleteMusicsKey = "INF_DeleteMusics ";

	public static readonly string DeleteMusicsPrompt = "Are you sure you want to delete  these {0} songs on {1}?";

	public static readonly string RemoveSingleMusicKey = "INF_RemoveSingleMusic";

	public static readonly string RemoveSingleMusicPrompt = "Are you sure you want to remove the selected song from {0}?";

	public static readonly string RemoveMusicsKey = "INF_RemoveMusics ";

	public static readonly string RemoveMusicsPrompt = "Are you sure you want to remove  these {0} songs from {1}?";

	public static readonly string RemoveSingleMediaKey = "INF_RemoveSingleMeida";

	public static readonly string RemoveSingleMediaPrompt = "Are you sure you want to remove the selected song on {0}?";

	public static readonly string RemoveMediasKey = "INF_RemoveMedias ";

	public static readonly string RemoveMediasPrompt = "Are you sure you want to Remove  these {0} songs on {1}?";

	public static readonly string DeleteSingleMediaKey = "INF_DeleteSingleMedia";

	public static readonly string DeleteSingleMediaPrompt = "Are you sure you want to delete the selected {0} on {1}?";

	public static readonly string DeleteMediasKey = "INF_DeleteMedias ";

	/// <summary>
	/// The only prompt here with three format arguments, {0} to {2}.
	/// </summary>
	public static readonly string DeleteMediasPrompt = "Are you sure you want to delete  these {0} {1} on {2}?";

	public static readonly string NewPlaylistKey = "INF_NewPlayList";

	public static readonly string NewPlaylistLabel = "New Playlist";

	public static readonly string DuplicatesMusicKey = "INF_DuplicatesMusic";

	public static readonly string DuplicatesPrompt = "There are duplicates being added to the playlist,Would you like add the duplicates or skip them?";

	/// <summary>
	/// From here most texts come from ML.GetText with an inline key and default, computed once
	/// during type initialization, so they have no separate key field.
	/// </summary>
	public static readonly string AddMediaToPlaylistTip = ML.GetText("INF_AddMediaToPLTip", "Are you sure to add the selected file to {0}? (Cloud file can't not be moved to playlist.)");

	public static readonly string AddMediasToPlaylistTip = ML.GetText("INF_AddMediasToPLTip", "Are you sure to add the selected files to {0}? (Cloud file can't not be moved to playlist.)");

	/// <summary>
	/// The {0}/{1} texts take two arguments in that order; the Waiting texts take one.
	/// </summary>
	public static readonly string ExportedMediaToPcText = ML.GetText("INF_ExportedMediaToPC", "{0}/{1} item(s) transferred to PC");

	public static readonly string ExportedMediaToItunesText = ML.GetText("INF_ExportedMediaToiTunes", "{0}/{1} item(s) transferred to iTunes");

	public static readonly string ExportingMediaToPcText = ML.GetText("INF_ExportingMediaToPC", "Transferring {0}/{1} item(s) to PC");

	public static readonly string ExportingMediaToItunesText = ML.GetText("INF_ExportingMediaToiTunes", "Transferring {0}/{1} item(s) to iTunes");

	public static readonly string WaitMediaToPcText = ML.GetText("INF_WaitMediaToPC", "Waiting to transfer {0} item(s) to PC");

	public static readonly string WaitMediaToItunesText = ML.GetText("INF_WaitMediaToiTunes", "Waiting to transfer {0} item(s) to iTunes");

	/// <summary>
	/// The Android and Ios texts follow the same three-stage pattern as the sets above: done, in
	/// progress and waiting.
	/// </summary>
	public static readonly string SyncedToAndroidText = ML.GetText("INF_SyncedToAndroidDevice", "{0}/{1} item(s) transferred to Android");

	public static readonly string SyncedToIosText = ML.GetText("INF_SyncedToIosDevice", "{0}/{1} item(s) transferred to iDevice");

	public static readonly string SyncingToAndroidText = ML.GetText("INF_SyncingToAndroidDevice", "Transferring {0}/{1} item(s) to Android");

	public static readonly string SyncingToIosText = ML.GetText("INF_SyncingToIosDevice", "Transferring {0}/{1} item(s) to iDevice");

	public static readonly string WaitToAndroidText = ML.GetText("INF_WaitToAndroidDevice", "Waiting to transfer {0} item(s) to Android");

	public static readonly string WaitToIosText = ML.GetText("INF_WaitToIosDevice", "Waiting to transfer {0} item(s) to iDevice");

	public static readonly string DbKey = "INF_DB";

	public static readonly string CannotReadIosDeviceText = "TunesGo cannot read your iDevice. You need to restore\u00a0it using iTunes before access. You can use iTunes to backup some information before restore. Note that iTunes restore will earse all songs and videos on your device.";

	public static readonly string CdbKey = "INF_CDB";

	public static readonly string SyncPlaylistWarningText = "Something goes wrong with {0}. Sync any playlist with iTunes and then continue.";

	/// <summary>
	/// Not readonly, so reassigning it replaces the computed value for every later reader.
	/// </summary>
	public static string ConvertionFailedText = ML.GetText("INF_ConvertionFailed", "Convertion Failed");

	public static string UploadingText = ML.GetText("INF_Uploading", "Uploading");

	public static string CancelingText = ML.GetText("INF_Canceling", "Canceling");

	/// <summary>
	/// Plain text with no ML.GetText call, like the four labels near the end of the class.
	/// </summary>
	public static string FixingText = "Fixing";

	public static string RemovingText = ML.GetText("INF_RemoveFormPlaylist", "Removeing");

	public static string WaitingText = ML.GetText("INF_Waiting", "Waiting");

	public static string FailedText = ML.GetText("INF_Failed", "Failed");

	public static string CloudFileTipText = ML.GetText("INF_CloudMeidaTip", "Cloud File");

	public static string ConvertingText = ML.GetText("INF_Converting", "Converting");

	public static string FileNotInItunesText = ML.GetText("INF_FileNotIniTunesLibrary", "The file is not in iTunes library.");

	public static string FileInItunesText = ML.GetText("INF_FileIniTunesLibrary", "The file is in iTunes library.");

	public static string FileNeedsUpdateText = ML.GetText("INF_FileNeedUpdataiTunesLibrary", "The file is need updata.");

	public static string ItunesOccupiedText = ML.GetText("INF_iTunesOccupyByiTunes", "iTunes needs to be closed in order to transfer files to your iTunes Library.");

	public static string ItunesLibraryWrongText = ML.GetText("INF_iTunesLibraryWrong", "Something goes wrong with your iTunes Library, and transferring media to iTunes is not permitted. Please restart and then close iTunes to try again.");

	public static string ItunesVersionNotSupportedText = ML.GetText("INF_iTunesVersionNoSupport", "A later version of iTunes is required. Please update iTunes before transferring media files to/from iTunes library.");

	public static string ItunesErrorTitle = ML.GetText("INF_iTunesError", "iTunes Error");

	public static string ItunesLibraryLockedText = ML.GetText("INF_iTunesOccupy", "Your iTunes Library is locked by other program. Please close the program and try again.");

	/// <summary>
	/// The default texts from here through NoMediaInFolderText are not in English, unlike the rest.
	/// </summary>
	public static string PluginToFormTipsText = ML.GetText("INF_pluginToFormTips", "为保证与iTunes数据的一致性，切换到窗体模式需要关闭iTunes,你确认要关闭iTunes吗?");

	public static string PluginToFormButtonText = ML.GetText("INF_pluginToFormBtnText", "关闭");

	public static string FormToPluginTipsText = ML.GetText("INF_FormTopluginTips", "如果要变身到插件模式，则会取消当前所有任务，你确定要变身吗？");

	public static string FormToPluginButtonText = ML.GetText("INF_FormTopluginTipsBtnText", "变成");

	/// <summary>
	/// The key string ends in a space, as does the one passed for AlreadyInItunesText.
	/// </summary>
	public static string NoMediaInFolderText = ML.GetText("INF_NoMedias ", "文件夹中没有音乐!");

	/// <summary>
	/// Takes four arguments, {0} to {3}; the short form below drops the hours and takes three.
	/// </summary>
	public static string PlaylistInfoText = ML.GetText("INF_PlaylistInfo", "{0}items,{1} hours,{2}minutes,{3}");

	public static string PlaylistInfoShortText = ML.GetText("INF_PlaylistInfoEx", "{0}items,{1}minutes,{2}");

	public static string ItunesLibraryLabel = ML.GetText("INF_ExportITunes", "ITunes Library");

	public static string NoAccessPermissionsText = ML.GetText("INF_NoAccessPermissions", "No access permissions");

	public static string DiskSpaceNotEnoughText = ML.GetText("INF_DiskSpace", "Available free space is not enough! Please select other disk!");

	public static string ExportFolderPromptText = ML.GetText("INF_ExportTitle", "Please select a folder:");

	public static string ItunesDiskSpaceNotEnoughText = ML.GetText("INF_iTunesLibararyDiskNotEnough", "Available free space is not enough! Please select other disk for iTunes!");

	public static string MyComputerLabel = ML.GetText("INF_ExportMyPc", "My Computer");

	public static string RenameCloudTipText = ML.GetText("INF_RenameCloudtip", "Cloud files can't be renamed.");

	/// <summary>
	/// Takes three arguments: {0} before the bracket, then {1}/{2} inside it. The import and delete
	/// variants follow the same form.
	/// </summary>
	public static string ExportingMediasText = ML.GetText("INF_ExportMedias", "Exporting {0}({1}/{2})");

	public static string ImportingMediasText = ML.GetText("INF_ImportMedias", "Importing {0}({1}/{2})");

	public static string DeletingMediasText = ML.GetText("INF_DeletingMedias", "Deleting {0}({1}/{2})");

	public static string ImportLabel = ML.GetText("INF_Import", "Import");

	public static string DeletingLabel = ML.GetText("INF_Deleting", "Deleting...");

	public static string ImportSuccessText = ML.GetText("INF_ImportSuccess", "Import Successful!");

	public static string ExportSuccessText = ML.GetText("INF_ExportSuccess", "Export Successful!");

	public static string DeleteSuccessText = ML.GetText("INF_DeleteSuccess", "Delete Successful!");

	public static string OperationCompleteText = ML.GetText("INF_OperationComplete", "Complete!");

	public static string ExportMediaFailedText = ML.GetText("INF_ExportFailed", "Export Media Failed. {0}");

	public static string ExportingLabel = ML.GetText("INF_Exporting", "Exporting...");

	public static string SelectItunesPlaylistText = ML.GetText("INF_SelectiTunesPlaylist", "Select a Playlist to transfer");

	/// <summary>
	/// Singular and plural failure texts come in pairs with one argument each; callers choose
	/// between them.
	/// </summary>
	public static string ExportFileFailedText = ML.GetText("INF_ExportFileFailed", "{0} file failed to export!");

	public static string ExportFilesFailedText = ML.GetText("INF_ExportFilesFailed", "{0} files failed to export!");

	public static string ErrorTitle = ML.GetText("INF_Error", "Error");

	public static string ImportFileFailedText = ML.GetText("INF_ImportFileFailed", "{0} file failed to import!");

	public static string ImportFilesFailedText = ML.GetText("INF_ImportFilesFailed", "{0} files failed to import!");

	public static string DeviceConnectFailedText = ML.GetText("INF_DevConnectFailed", "Device connection failed! Reconnect your device and try again.");

	public static string InformationTitle = ML.GetText("INF_Information", "Information");

	public static string ExportNoMusicText = ML.GetText("INF_Export_NoMusics", "No music found!");

	public static string PreparingDataText = ML.GetText("INF_PrepareContacts", "Preparing data...");

	public static string AlreadyInItunesText = ML.GetText("INF_fileIniTunes ", "You already have all songs in your iTunes library.");

	public static string RecordedLabel = "Recorded";

	public static string DownloadedLabel = "Downloaded";

	public static string DrmMusicLabel = "DRM Music";

	public static string DrmMusicFreeLabel = "DRM Music-Free";

	public static string CdBurnConvertingText = ML.GetText("INF_CDBurnConverting", "Converting: {0}");

	public static string CdBurnErasingText = ML.GetText("INF_CDBurnErasing", "Erasing...");

	public static string CdBurnBurningText = ML.GetText("INF_CDBurnBurning", "Burning: {0} ");

	public static string CdBurnRemainTimeText = ML.GetText("INF_CDBurnRemailTime", "Remain time:");

	/// <summary>
	/// A const, so its value is copied into any assembly compiled against it.
	/// </summary>
	public const int MaxRetryCount = 10;

	/// <summary>
	/// A mutable default shared by every reader; assigning it changes all later reads.
	/// </summary>
	public static int DefaultBatchSize = 50;

	/// <summary>
	/// One dictionary shared by the whole process; within this class only IsFlagged reads it.
	/// </summary>
	public static Dictionary<Device3, bool> FlagsByKey = new Dictionary<Device3, bool>();

	public static bool IsFlagged(Device3 sourceDevice)
	{
		// An absent device yields false, the same as one stored with false.
		bool value = false;
		// A null device makes ContainsKey throw ArgumentNullException.
		if (FlagsByKey.ContainsKey(sourceDevice))
		{
			FlagsByKey.TryGetValue(sourceDevice, out value);
		}
		return value;
	}
}
