/*
 * Declares TrialType with default numbering, so Transfer is 0 and spotifyplistDown is 25.
 */
namespace ZALRELIN.UI.Main
{
	/// <summary>
	/// Inserting or reordering members changes the numeric values of all members after that point.
	/// </summary>
	public enum TrialType
	{
		Transfer,
		FormDownload,
		OneKeyFixID3,
		GetArtwork,
		BurnToCD,
		RestoreiTunes,
		AddToiTunesFromDevice,
		OneKeyiTunesToDevice,
		AddToDeviceFromiTunes,
		AddToDeviceFromPC,
		AddToDeviceFromDevice,
		ExportDeviceToPc,
		pluginOneKeyCleanUp,
		PluginDownload,
		PlaylistDownload,
		OneKeyDeviceToDevice,
		PluginOneKeyiTunesToDevice,
		PluginAddDeviceFromPc,
		SingleFixID3,
		PluginRebuildiTUnes,
		Record,
		ExportDeviceToiTunes,
		AppleMusicDownload,
		oneKeyDeleteDuplicate,
		learnMore,
		spotifyplistDown
	}
}
