/*
 * Records analytics events as CollectUnit objects named by an event type string and passes each
 * one to CollectUploader.a. The typed Log* helpers build key/value pairs with MakePair and route
 * them through WriteLog. WriteCollectData fills the unit with DataRecord objects instead, and
 * WriteDeviceData binds the unit to a CollectDataBase. WriteDeviceDataAsync packs its arguments
 * into a PendingLogRequest, which ThreadWork unpacks, loads and hands to WriteDeviceData. The four
 * write methods each catch exceptions in their own body and send them to Trace.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZALRELIN.Device;

/// <summary>
/// 异步收集数据帮助类
/// </summary>
public class DataCollectLogger
{
    /// <summary>
    /// Holds the type string of the latest WriteCollectData, WriteLog or WriteDeviceDataAsync call;
    /// WriteDeviceData alone leaves it unchanged. It is static and unsynchronized, so it shows
    /// whichever caller wrote it last.
    /// </summary>
    public static string LogFileName = "";
    public static void WriteCollectData(string collectDataBaseType, params ZALRELIN.UI.DataCollectUtil.CollectDataBase[] coll)//直接使用collet.dataobject模式
    {
        LogFileName = collectDataBaseType;
        try
        {
            // One unit is built per call, every record from coll goes into it, and it is uploaded
            // once; a null coll uploads a unit with no records.
            CollectUnit data = new CollectUnit(collectDataBaseType);
            if (coll != null)
            {
                foreach (ZALRELIN.UI.DataCollectUtil.CollectDataBase colldata in coll)
                {
                    // Each CollectDataBase gets its own DataRecord, which is stored on its
                    // DataObject before being added to the unit, so the caller's objects keep
                    // references to the records in the upload.
                    DataRecord collOb = data.d();
                    colldata.DataObject = collOb;
                    data.a(collOb);
                }
            }
            CollectUploader.a(collectDataBaseType, data);
        }
        catch (Exception exc)
        {

            System.Diagnostics.Trace.WriteLine(exc);
        }
    }
    public static void LogEmptyEvent(string collectDataBaseType)//不需要进行赋值的操作
    {
        // The pair has an empty key, which WriteLog skips, so a unit of this type with no fields
        // is uploaded.
        WriteLog(collectDataBaseType, new KeyValuePair<string, string>("", ""));
    }
    public static void LogEvent(string collectDataBaseType, string key, string value)//第一个赋值
    {
        WriteLog(collectDataBaseType, new KeyValuePair<string, string>(key, value));
    }
    public static void LogEventTwoFields(string collectDataBaseType, string key, string value, string key1, string value1)//第一个和第二个赋值
    {
        WriteLog(collectDataBaseType, new KeyValuePair<string, string>(key, value), new KeyValuePair<string, string>(key1, value1));
    }
    public static void LogDeviceEvent(string collectDataBaseType, ZALRELIN.UI.DataCollectUtil.CollectDataBase coll, string key, string value)
    {
        WriteDeviceData(collectDataBaseType, coll, new KeyValuePair<string, string>(key, value));
    }
    public static void WriteDeviceData(string collectDataBaseType, ZALRELIN.UI.DataCollectUtil.CollectDataBase coll, params KeyValuePair<string, string>[] keyValue)//这块的保存方式以及赋值方式
    {
        try
        {
            CollectUnit data = new CollectUnit(collectDataBaseType);
            if (coll != null)
            {
                // The pairs below are added through coll.RootUnit, which is now the same unit as
                // data, so they end up in the upload; afterwards coll.RootUnit still points to
                // that unit.
                coll.RootUnit = data;
            }
            if (keyValue != null)
            {
                foreach (KeyValuePair<string, string> value in keyValue)
                {
                    coll.RootUnit.a(value.Key, value.Value);
                }
            }
            CollectUploader.a(collectDataBaseType, data);
        }
        catch (Exception exc)
        {

            System.Diagnostics.Trace.WriteLine(exc);
        }
    }
    public static KeyValuePair<string, string> MakePair(string key, string value)
    {
        return new KeyValuePair<string, string>(key, value);
    }
   public static void WriteLog(string collectDataBaseType, params KeyValuePair<string, string>[] keyValue)
    {
        LogFileName = collectDataBaseType;
        try
        {
            CollectUnit data = new CollectUnit(collectDataBaseType);
            foreach (KeyValuePair<string, string> value in keyValue)
            {
                // Pairs whose key is null or empty are dropped, but an empty or null value is
                // kept: MakePair("a", "") is recorded as a with an empty value, while MakePair("",
                // "x") is ignored.
                if (!String.IsNullOrEmpty(value.Key))
                {
                    data.a(value.Key, value.Value);
                }
            }
            CollectUploader.a(collectDataBaseType, data);
        }
        catch (Exception exc)
        {

            System.Diagnostics.Trace.WriteLine(exc);
        }
    }
    /// <summary>
    /// 开辟新线程保存数据
    /// </summary>
    public static void WriteDeviceDataAsync(string collectDataBaseType, ZALRELIN.UI.DataCollectUtil.CollectDataBase coll, params KeyValuePair<string, string>[] keyValue)
    {
        LogFileName = collectDataBaseType;
        try
        {
            // The three arguments are bundled into a PendingLogRequest so that ThreadWork can
            // unpack them from its untyped state parameter.
            new BackgroundTask(new JobCallback(ThreadWork), new PendingLogRequest(collectDataBaseType, coll, keyValue)).w();
        }
        catch (Exception exc)
        {

            System.Diagnostics.Trace.WriteLine(exc);
        }
    }
    /// <summary>
    /// 多线程模式:异步保存传输数据
    /// </summary>
    static bool ThreadWork(BackgroundTask thread, object threadobj)
    {
        
        // Any other state object is ignored. The write happens only when the request's
        // CollectDataBase returns true from LoadData; on false nothing is uploaded. True is
        // returned in every case.
        if (threadobj is PendingLogRequest)
        {
            PendingLogRequest data = threadobj as PendingLogRequest;
            if (data.GetDataBase().LoadData())
            {
                WriteDeviceData(data.GetFileName(), data.GetDataBase(), data.GetPairs());
            }
        }
        return true;
    }
    /// <summary>
    /// Holds the arguments of WriteDeviceDataAsync for ThreadWork. It stores the reference to the
    /// key/value array rather than a copy, so any change the caller makes to that array before
    /// ThreadWork reads it is seen.
    /// </summary>
    private class PendingLogRequest
    {
        private string collectDataBaseType;
        private ZALRELIN.UI.DataCollectUtil.CollectDataBase coll;
        private KeyValuePair<string, string>[] keyValue;
        public PendingLogRequest(string collectDataBaseType, ZALRELIN.UI.DataCollectUtil.CollectDataBase coll, params KeyValuePair<string, string>[] keyValue)
        {
            this.collectDataBaseType = collectDataBaseType;
            this.coll = coll;
            this.keyValue = keyValue;
        }
        public string GetFileName()
        {
            return collectDataBaseType;
        }
        public ZALRELIN.UI.DataCollectUtil.CollectDataBase GetDataBase()
        {
            return coll;
        }
        public KeyValuePair<string, string>[] GetPairs()
        {
            return keyValue;
        }
    }
    public static void LogTransferToDevice(string toType, string fromType, ZALRELIN.UI.DataCollectUtil.TransferFinishedStatus status, ZALRELIN.UI.DataCollectUtil.TransferFailType failType, string sdType = "Internal",string notExitDir = "")//传输数据到设备分析
    {
        string collectDataBaseType = "TransferToDevice";
        // The directory field is filled only for FileNoExsits failures. For any other failType it
        // is still recorded, with an empty value, because its key is non-empty.
        WriteLog(collectDataBaseType,
                MakePair("ToDevice_toType", toType),
                MakePair("ToDevice_FromType", fromType),
                MakePair("ToDevice_Status", status.ToString()),
                MakePair("ToDevice_FailType", failType.ToString()),
                MakePair("ToDevice_SDtype", sdType),
                MakePair("todevice_notexitfiledir", failType == ZALRELIN.UI.DataCollectUtil.TransferFailType.FileNoExsits ? notExitDir : ""));
    }
    public static void LogTransferToiTunes(Device3 controller, ZALRELIN.UI.DataCollectUtil.TransferFinishedStatus status, ZALRELIN.UI.DataCollectUtil.TransferFailType failres)
    {
        // Nothing is logged unless both controller and controller.c() are non-null.
        if(controller != null && controller.c() != null)
        {
            string collectDataBaseType = "TransferToiTunes";
            // For device_musiccount, when c().x() equals MobilePlatformID.Android or
            // AndroidTablet, the count of q().n() is used. Otherwise the counts of n().n() and
            // o().n() are summed: 3 and 5 give "8".
            WriteLog(collectDataBaseType,
                           MakePair("ToiTunes_FromType", controller.c().x().ToString()),
                           MakePair("ToiTunes_Status", status.ToString()),
                           MakePair("ToiTunes_FailType", failres.ToString()),
                           MakePair("device_musiccount", controller.c().x() == MobilePlatformID.Android || controller.c().x() == MobilePlatformID.AndroidTablet ? ((System.Collections.ICollection)controller.q().n()).Count.ToString() : (((System.Collections.ICollection)controller.n().n()).Count + ((System.Collections.ICollection)controller.o().n()).Count).ToString())
                            );
        }
        
    }
    /// <summary>
    /// Writes the same type and fields as LogTransferToDevice, but the failure comes as a raw
    /// string and todevice_notexitfiledir is always empty.
    /// </summary>
    public static void LogTransferToDeviceRaw(string toType, string fromType, ZALRELIN.UI.DataCollectUtil.TransferFinishedStatus status, string failres, string sdType = "Internal",string notExitDir = "")//传输数据到设备分析
    {
        string collectDataBaseType = "TransferToDevice";
        WriteLog(collectDataBaseType,
                MakePair("ToDevice_toType", toType),
                MakePair("ToDevice_FromType", fromType),
                MakePair("ToDevice_Status", status.ToString()),
                MakePair("ToDevice_FailType", failres),
                MakePair("ToDevice_SDtype", sdType),
                MakePair("todevice_notexitfiledir", ""));
    }
    public static void LogConvertFile(ZALRELIN.UI.DataCollectUtil.TransferFinishedStatus status, string filepath)
    {
        string collectDataBaseType = "ConvertFile";
        // The format is Path.GetExtension of filepath with its dot: "song.flac" gives ".flac", and
        // a name without an extension gives an empty string.
        WriteLog(collectDataBaseType,
                MakePair("ConvertFile_Satus", status.ToString()),
               MakePair("ConvertFile_Format", Path.GetExtension(filepath)));
    }
    public static void LogIOSDBLoading(ZALRELIN.UI.DataCollectUtil.TransferFinishedStatus status)
    {
        string collectDataBaseType = "iOSDBLoading";
        WriteLog(collectDataBaseType,
                MakePair("iOSDBLoading_Status", status.ToString()));
    }
}
