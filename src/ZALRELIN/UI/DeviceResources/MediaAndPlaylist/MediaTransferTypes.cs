// The program's own names for a media item's transfer: where it comes from and goes to
// (MediaFromType) and the step it is in (MediaItemStatus, shown by MediaViewItem).
namespace ZALRELIN.UI.DeviceResources.MediaAndPlaylist
{
    public enum MediaFromType
    {
        FromPC,
        FromiTunes,
        FromDevice,
        ExportToPC,
        ExportToiTunes,
        ExportToDevice
    }

    public enum MediaItemStatus
    {
        const_0,
        const_1,
        const_2,
        const_3,
        const_4,
        const_5,
        const_6,
        const_7,
        const_8,
        const_9,
        const_10,
        const_11,
        const_12,
        const_13,
        const_14,
        const_15,
        const_16,
        const_17,
        const_18,
        const_19,
        const_20,
        const_21,
        const_22
    }
}
