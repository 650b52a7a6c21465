// The program's own contracts of the transfer tasks: what the transfer pages and the operation
// dialog ask of a task, and the steps and modes they report.
using System;
using NewTunesGo.DeviceManagerUI;
using ZALRELIN.Device;

/// <summary>
/// An export shown by an ExportDeviceMeidaItem: imethod_0 its kind (Normal to iTunes, High to a
/// device, default to the PC), imethod_1 the items, imethod_2 the current step, imethod_3 the
/// steps, imethod_4 the failures, imethod_5 the item being exported, imethod_6 the status,
/// imethod_8 the device, imethod_9/imethod_10 how it ended; imethod_19/20 add or remove a start
/// handler, RunExport starts it, AbortExport cancels it.
/// </summary>
public interface IExportTask
{
    Priority imethod_0();

    int imethod_1();

    int imethod_2();

    int imethod_3();

    int imethod_4();

    string imethod_5();

    ExportStatusType imethod_6();

    void SetStatus(ExportStatusType status);

    Device3 imethod_8();

    BackupStage imethod_9();

    void imethod_10(BackupStage stage);

    void AddProgressChangedHandler(ProgressChangedHandler handler);

    void AddStatusChangedHandler(ExportStatusChangedHandler handler);

    void imethod_19(EventHandler handler);

    void RemovePreparedHandler(EventHandler handler);

    void RunExport();

    void AbortExport();
}

/// <summary>
/// A task of the operation dialog that works on a device: GetDevice the device, GetCompletedCount
/// the items done.
/// </summary>
public interface IDeviceTask
{
    Device3 GetDevice();

    int GetCompletedCount();
}

/// <summary>
/// A task that counts the items it could not import.
/// </summary>
public interface IMediaFailureTask
{
    int FailedCount();
}

/// <summary>
/// One item of a BatchExportTask: Execute does the work, NeedSize is the room it needs, Result
/// how it ended; Begin and Complete fire around the work.
/// </summary>
public interface IBatchExportItem
{
    string Name { get; }

    object Tag { get; }

    RepeatMode Result { get; }

    long NeedSize { get; }

    event EventHandler Begin;

    event EventHandler Complete;

    void Execute(BatchExportTask task);
}

/// <summary>
/// Something running that can be asked whether it has finished.
/// </summary>
public interface IBusyCheckable
{
    bool IsFinished();
}

/// <summary>
/// A content source that holds something open until j() releases it.
/// </summary>
public interface bl1
{
    void j();
}

/// <summary>
/// The step a device export or import has reached; the operation dialog picks its message by it.
/// </summary>
public enum MediaExportImportTaskStep
{
    None,
    BeginConnectDesDevice,
    BeginConnectDesDeviceFail,
    LoadDeviceMediaFail,
    LoadDesDeviceMediaFail,
    NoMedias,
    NoRegister,
    Importing,
    Exporting,
    ExportToDeviceCompleted,
    ExportToiTunesFail
}

/// <summary>
/// What an ExportToDeviceTask copies: const_0 a whole device to another, const_1 device items of a
/// category, const_2 items into a playlist of a category, const_3 items into a playlist,
/// const_4 the iTunes library, const_5 iTunes tracks, const_6 iTunes tracks into a device
/// playlist, const_7 iTunes tracks with their playlists.
/// </summary>
public enum ExportMode
{
    const_0,
    const_1,
    const_2,
    const_3,
    const_4,
    const_5,
    const_6,
    const_7
}

public class TransferEventArgs : EventArgs
{
}

/// <summary>
/// The kinds of value a device store reads and writes (as the COM device store defines them).
/// </summary>
public enum DeviceDataKind
{
}

public enum DeviceWriteKind
{
}

// Imported by the device export task and the operation dialog; no names are taken from them.
namespace Utilities
{
}

namespace VirtualfileSystem
{
}
