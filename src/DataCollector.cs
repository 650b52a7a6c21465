/*
 * Records named user and device actions as entries that each carry a list of data items, and
 * uploads them in the background. Every public Record method funnels into a builder that picks the
 * data items and then calls Enqueue. Enqueue inserts the entry into the shared static queue under
 * syncRoot and schedules a thread-pool pass. That pass, holding the same lock, uploads each entry
 * not yet done, oldest first, and removes it. CurrentPcInfo and PendingRegisterInfo are read when
 * a record call runs, so whatever they hold at that moment is what gets queued.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using ZALRELIN.UI.DataCollectUtil;

/// <summary>
/// 数据收集管理器
/// </summary>
public class DataCollector
{
    
    #region 固定数据
    /// <summary>
    /// PC信息
    /// </summary>
    public static PCInfo CurrentPcInfo = null;

    /// <summary>
    /// 临时注册信息
    /// </summary>
    public static RegisterInfo PendingRegisterInfo = null;

    /// <summary>
    /// 通知队列
    /// </summary>
    private static CollectQueue<CollectEntry> pendingEntries = new CollectQueue<CollectEntry>();

    /// <summary>
    /// 软件版本号
    /// </summary>
    private static string productVersion = Application.ProductVersion;

    /// <summary>
    /// 通知队列的状态对象
    /// </summary>
    private static object syncRoot = new object();
    #endregion

    /// <summary>
    /// Has an event-handler shape but is only called from Enqueue, with a null sender and the new
    /// entry. Since CollectEntry.GetState always returns End, every entry passes the check and
    /// schedules an upload pass.
    /// </summary>
    static void DataCollector_ActionDataCollected(object sender, IStatusSource e)
    {
        if (e.GetState() != ProcessState.End)
        {
            return;
        }

        // The upload runs on a thread-pool thread, so the caller is not blocked by network work;
        // a record call only waits to insert while a pass walks the queue.
        ThreadPool.QueueUserWorkItem(new WaitCallback(DataCollector.UploadPending));
    }

    #region 提交操作信息
    /// <summary>
    ///  开始提交操作信息
    /// </summary>
    /// <param name="action"></param>
    public static void RecordAction(CollectAction action)
    {
        // Uses the enum value's ToString() as the action name.
        DataCollector.RecordActionByName(action.ToString());
    }
    /// <summary>
    /// 开始提交操作信息
    /// </summary>
    /// <param name="actionString"></param>
    public static void RecordActionByName(string actionString)
    {
        // The item list stays empty: no device fallback or PC info is added, so the upload pass
        // sends a unit holding only the action name.
        List<CollectDataBase> dataBaseList = new List<CollectDataBase>();
        CollectEntry notification = new CollectEntry();
        notification.SetActionName(actionString);
        notification.SetDataItems(dataBaseList);
        Enqueue(notification);
    } 
    #endregion

    /// <summary>
    /// Shortcut for device events: PC info and connect type are included, device data and register
    /// info are not.
    /// </summary>
    private static void RecordDeviceAction(CollectAction action, Device3 sourceDevice)
    {
        DataCollector.RecordActionWithInfo(action, sourceDevice, true, true, false, false);
    }

    private static void RecordActionWithInfo(CollectAction action, Device3 sourceDevice = null, bool includePCInfo = true, bool includeConnectTypeInfo = true, bool includeDeviceData = false, bool includeRegisterInfo = false)
    {
        DataCollector.RecordActionKeyWithInfo(action.ToString(), sourceDevice, includePCInfo, includeConnectTypeInfo, includeDeviceData, includeRegisterInfo);
    }

    /// <summary>
    /// Builds the item list in a fixed order: PC info, device info, connect type, device data,
    /// register info. Each is included only when its flag is set, except device info, which depends
    /// on having a device.
    /// </summary>
    private static void RecordActionKeyWithInfo(string actionKey, Device3 sourceDevice = null, bool includePCInfo = true, bool includeConnectTypeInfo = true, bool includeDeviceData = false, bool includeRegisterInfo = false)
    {
        List<CollectDataBase> dataBaseList = new List<CollectDataBase>();
        // When no device is passed, this falls back to element 0 of DeviceManager.d(), provided
        // its g() is above zero. So even calls with every flag false, such as RecordAppStart,
        // carry device info whenever that holds.
        if (sourceDevice == null && DeviceManager.d().g() > 0)
        {
            sourceDevice = DeviceManager.d()[0];
        }
        if (includePCInfo)
        {
            // Adds the static value as it is at call time; a later assignment to CurrentPcInfo
            // does not change entries already queued.
            dataBaseList.Add(CurrentPcInfo);
        }
        if (sourceDevice != null)
        {
            CollectDeviceInfo deviceInfo = new CollectDeviceInfo(sourceDevice, "");
            dataBaseList.Add(deviceInfo);
        }
        if (includeConnectTypeInfo)
        {
            // Built with sourceDevice even when it is still null, which happens when none was
            // passed and the fallback found none.
            ConnectTypeInfo connectTypeInfo = new ConnectTypeInfo(sourceDevice, "ConnectType");
            dataBaseList.Add(connectTypeInfo);
        }
        if (includeDeviceData)
        {
            DeviceDataInfo deviceDataInfo = new DeviceDataInfo(sourceDevice, "DeviceData");
            dataBaseList.Add(deviceDataInfo);
        }
        if (includeRegisterInfo)
        {
            // Read at call time, like CurrentPcInfo.
            dataBaseList.Add(PendingRegisterInfo);
        }
        CollectEntry notification = new CollectEntry();
        notification.SetActionName(actionKey);
        notification.SetDataItems(dataBaseList);
        Enqueue(notification);
    }

    #region 提交队列
    /// <summary>Queues a recorded action, whose data is now collected, and has the queue uploaded.</summary>
    private static void Enqueue(CollectEntry notification)
    {
        // Guards the insert against an upload pass that is walking the queue, since both change
        // the same collection.
        lock (syncRoot)
        {
            // Inserting at index 0 keeps the newest entry first and the oldest at the end. The
            // upload pass starts from the end, so it reaches the oldest entry first.
            pendingEntries.Insert(0, notification);
        }
        // Called after the lock is released, so the thread-pool pass can take it. Each record
        // schedules its own pass, so quick calls can queue several passes. For example, after
        // three rapid records, the first pass to get the lock may upload all three, and the other
        // two find nothing undone.
        DataCollector_ActionDataCollected(null, notification);
    }

    /// <summary>
    /// The state argument exists only to match WaitCallback and is not read.
    /// </summary>
    private static void UploadPending(object state)
    {
        // The try wraps the whole pass. An exception from any entry ends the pass, and the
        // remaining undone entries wait for the next scheduled pass.
        try
        {
            // Walks backwards because entries are removed inside the loop; a forward index would
            // skip the item after each removal. One pass walks at a time and an insert waits for
            // it, so the indices hold and the oldest entry is sent first.
            lock (syncRoot)
            {
                for (int i = pendingEntries.Count - 1; i >= 0; i--)
                {
                    CollectEntry notification = pendingEntries[i];
                    // Skipping done entries lets a later pass step over anything an earlier pass
                    // already claimed.
                    if (!notification.GetIsDone())
                    {
                        // Marked done before uploading, so no later pass sends this entry again.
                        notification.SetIsDone(true);
                        // Each entry gets its own unit, named after the entry's action.
                        CollectUnit unit = new CollectUnit(notification.GetActionName());
                        List<CollectDataBase> dataItems = notification.GetDataItems();
                        foreach (CollectDataBase current in dataItems)
                        {
                            // Every data item is pointed at this entry's unit before the upload,
                            // so the items and the unit go out together.
                            current.RootUnit = unit;
                        }

                        // If this throws, the entry stays in the queue with IsDone already set.
                        // Later passes then skip it, and it is never removed.
                        CollectUploader.Upload(notification.GetActionName(), unit);
                        // Removed only after Upload returns normally.
                        pendingEntries.Remove(notification);
                    }
                }
            }
        }
        catch (Exception exception)
        {
            // Catching here keeps the exception off the thread-pool thread, where an unhandled one
            // would end the process. It is only written to the trace listeners.
            Trace.WriteLine(exception);
        }
    }
    #endregion

    #region 开始与停止调用
    ///<summary>
    ///   程序启动调用
    ///</summary>
    public static void RecordAppStart()
    {
        // All flags are false, yet device info is still added if the fallback finds a device.
        DataCollector.RecordActionWithInfo(CollectAction.Start, null, false, false, false, false);
    }

    ///<summary>
    ///   程序退出调用
    ///</summary>
    public static void RecordAppQuit()
    {
        // Same as RecordAppStart apart from the action.
        DataCollector.RecordActionWithInfo(CollectAction.Quit, null, false, false, false, false);
    }
    #endregion

    #region 按钮和菜单点击的相关调用
    ///<summary>
    ///  点击购买
    ///</summary>
    public static void RecordPurchase()
    {
        // The button and menu records below all pass no device and no flags, so at most the
        // fallback device's info is attached.
        DataCollector.RecordActionWithInfo(CollectAction.Purchase, null, false, false, false, false);
    }

    ///<summary>
    ///  点击注册
    ///</summary>
    public static void RecordRegister()
    {
        DataCollector.RecordActionWithInfo(CollectAction.Register, null, false, false, false, false);
    }

    ///<summary>
    ///  注册成功
    ///</summary>
    public static void RecordRegisterSuccess()
    {
        DataCollector.RecordActionWithInfo(CollectAction.Register_RegisterOK, null, false, false, false, false);
    }

    ///<summary>
    ///   注册失败
    ///</summary>
    public static void RecordRegisterFailure()
    {
        DataCollector.RecordActionWithInfo(CollectAction.Register_RegisterFail, null, false, false, false, false);
    }

    ///<summary>
    ///  点击常见问题
    ///</summary>
    public static void RecordFaqClick()
    {
        DataCollector.RecordActionWithInfo(CollectAction.FAQClick, null, false, false, false, false);
    }

    ///<summary>
    ///   点击关于我们
    ///</summary>
    public static void RecordAboutUsClick()
    {
        DataCollector.RecordActionWithInfo(CollectAction.AboutUs, null, false, false, false, false);
    }

    ///<summary>
    ///   点击升级
    ///</summary>
    public static void RecordUpdate()
    {
        DataCollector.RecordActionWithInfo(CollectAction.Update, null, false, false, false, false);
    }

    ///<summary>
    ///   点击访问在线实时聊天
    ///</summary>
    public static void RecordLivechat()
    {
        DataCollector.RecordActionWithInfo(CollectAction.Livechat, null, false, false, false, false);
    }

    ///<summary>
    ///  点击评论
    ///</summary>
    public static void RecordReviewClick()
    {
        DataCollector.RecordActionWithInfo(CollectAction.ClickReview, null, false, false, false, false);
    }

    ///<summary>
    ///   点击使用教程
    ///</summary>
    public static void RecordTutorialClick()
    {
        DataCollector.RecordActionWithInfo(CollectAction.ClickTutorial, null, false, false, false, false);
    }

    ///<summary>
    ///   点击反馈
    ///</summary>
    public static void RecordFeedback(Device3 sourceDevice)
    {
        // All flags are false, so the entry carries only device info: for the given device, or the
        // fallback device when null is passed.
        DataCollector.RecordActionWithInfo(CollectAction.Feedback, sourceDevice, false, false, false, false);
    }

    ///<summary>
    ///   反馈/联系客服成功
    ///</summary>
    public static void RecordFeedbackSuccess(Device3 sourceDevice)
    {
        // Unlike RecordFeedback, this adds PC info ahead of the device info.
        DataCollector.RecordActionWithInfo(CollectAction.Feedback_FeedbackSuccess, sourceDevice, true, false, false, false);
    }
    #endregion

    #region 连接过程中的信息
    ///<summary>
    ///   点击连接设备
    ///</summary>
    public static void RecordConnect(Device3 sourceDevice)
    {
        // Goes through RecordDeviceAction, giving PC info, device info and connect type.
        DataCollector.RecordDeviceAction(CollectAction.Connect, sourceDevice);
    }

    ///<summary>
    ///   连接设备成功
    ///</summary>
    public static void RecordConnectSuccess(Device3 sourceDevice)
    {
        // The only record here that asks for device data: PC info, device info, connect type and
        // device data, in that order.
        DataCollector.RecordActionWithInfo(CollectAction.Connect_ConnectSuccess, sourceDevice, true, true, true, false);
    }

    ///<summary>
    ///   连接设备失败
    ///</summary>
    public static void RecordConnectFailure(Device3 sourceDevice)
    {
        // Every connect-failure record below uses the same RecordDeviceAction item set; only the
        // action differs.
        DataCollector.RecordDeviceAction(CollectAction.Connect_ConnectFail, sourceDevice);
    }

    ///<summary>
    ///   Device Authorization Screen出现
    ///</summary>
    public static void RecordConnectFailureDeviceAuth(Device3 sourceDevice)
    {
        DataCollector.RecordDeviceAction(CollectAction.Connect_ConnectFail_DeviceAuth, sourceDevice);
    }

    ///<summary>
    ///   连接失败：查找驱动
    ///</summary>
    public static void RecordConnectFailureSearchDriver(Device3 sourceDevice)
    {
        DataCollector.RecordDeviceAction(CollectAction.Connect_ConnectFail_SearchDriver, sourceDevice);
    }

    ///<summary>
    ///  连接失败：下载驱动
    ///</summary>
    public static void RecordConnectFailureDownloadDriver(Device3 sourceDevice)
    {
        DataCollector.RecordDeviceAction(CollectAction.Connect_ConnectFail_DownloadDriver, sourceDevice);
    }

    ///<summary>
    ///  连接失败：安装驱动
    ///</summary>
    public static void RecordConnectFailureInstallDriver(Device3 sourceDevice)
    {
        DataCollector.RecordDeviceAction(CollectAction.Connect_ConnectFail_InstallDriver, sourceDevice);
    }

    ///<summary>
    ///   连接失败：设备休眠中
    ///</summary>
    public static void RecordConnectFailureDeviceSleeping(Device3 sourceDevice)
    {
        DataCollector.RecordDeviceAction(CollectAction.Connect_ConnectFail_DeviceSleeping, sourceDevice);
    }

    ///<summary>
    ///   连接失败：设备无线异常
    ///</summary>
    public static void RecordConnectFailureWiFiError(Device3 sourceDevice)
    {
        DataCollector.RecordDeviceAction(CollectAction.Connect_ConnectFail_DeviceWiFiError, sourceDevice);
    }

    ///<summary>
    ///   连接失败：等待设备就绪
    ///</summary>
    public static void RecordConnectFailureWaitReady(Device3 sourceDevice)
    {
        DataCollector.RecordDeviceAction(CollectAction.Connect_ConnectFail_WaitReady, sourceDevice);
    }

    ///<summary>
    ///  连接失败：未开启Android设备USB调试模式
    ///</summary>
    public static void RecordConnectFailureUsbDebugging(Device3 sourceDevice)
    {
        DataCollector.RecordDeviceAction(CollectAction.Connect_ConnectFail_USBDebugging, sourceDevice);
    }

    ///<summary>
    ///  连接失败：解压失败
    ///</summary>
    public static void RecordConnectFailureDecompress(Device3 sourceDevice)
    {
        DataCollector.RecordDeviceAction(CollectAction.Connect_ConnectFail_Decompress, sourceDevice);
    }

    ///<summary>
    ///  连接失败：设备断开
    ///</summary>
    public static void RecordConnectFailureUnplug(Device3 sourceDevice)
    {
        DataCollector.RecordDeviceAction(CollectAction.Connect_ConnectFail_UnPlug, sourceDevice);
    }
    #endregion

    #region 设备管理界面中相关按钮点击
    ///<summary>
    ///   点击切换设备
    ///</summary>
    public static void RecordChangeDeviceClick()
    {
        // Uses RecordAction, so the entry has no data items at all, not even the fallback device.
        DataCollector.RecordAction(CollectAction.ClickChangeDevice);
    }

    ///<summary>
    ///   从设备管理点击文件管理
    ///</summary>
    public static void RecordFileManageFromDeviceManage()
    {
        DataCollector.RecordAction(CollectAction.FileManageFromDeviceManage);
    }

    ///<summary>
    ///  点击设备管理界面备份按钮
    ///</summary>
    public static void RecordBackupClick(Device3 sourceDevice, string content, CollectPostion position)
    {
        // Passes content and position through unchanged to the builder.
        DataCollector.AddBackupInfoCollectInfo(CollectAction.ClickBackup, sourceDevice, content, position);
    }

    /// <summary>
    /// 点击备份文件
    /// </summary>
    /// <param name="action">记录的操作（消息类型）</param>
    /// <param name="sourceDevice">连接的设备</param>
    /// <param name="content">备份的文件类型</param>
    /// <param name="position">点击位置</param>
    private static void AddBackupInfoCollectInfo(CollectAction action, Device3 sourceDevice, string content, CollectPostion position)
    {
        // Unlike RecordActionKeyWithInfo, this has no fallback to a managed device: with a null
        // sourceDevice, only the backup and position items are sent.
        List<CollectDataBase> dataBaseList = new List<CollectDataBase>();
        if (sourceDevice != null)
        {
            CollectDeviceInfo deviceInfo = new CollectDeviceInfo(sourceDevice, "");
            dataBaseList.Add(deviceInfo);
        }
        // Both items in this entry are built with "ClickBackup" as their first argument; the
        // content string is used as given.
        BackupContentInfo backupContentInfo = new BackupContentInfo("ClickBackup", content);
        dataBaseList.Add(backupContentInfo);
        // The position goes into the item as its ToString() text.
        PositionInfo positionInfo = new PositionInfo("ClickBackup", position.ToString());
        dataBaseList.Add(positionInfo);
        CollectEntry notification = new CollectEntry();
        notification.SetActionName(action.ToString());
        notification.SetDataItems(dataBaseList);
        Enqueue(notification);
    }



    #endregion

    /// <summary>
    /// 记录带点击位置的操作
    /// </summary>
    /// <param name="action">记录的按钮（消息类型）</param>
    /// <param name="position">点击的位置</param>
    public static void RecordPositionAction(CollectAction action, CollectPostion position)
    {
        // Converts the action to its name and reuses the by-name path, so both paths give the same
        // entry.
        DataCollector.RecordPositionByName(action.ToString(), position);
    }
    public static void RecordPositionByName(string actionName, CollectPostion position)
    {
        List<CollectDataBase> dataBaseList = new List<CollectDataBase>();
        // The single item is built with "Position" as its first argument; no device or PC info is
        // attached.
        PositionInfo positionInfo = new PositionInfo("Position", position.ToString());
        dataBaseList.Add(positionInfo);
        CollectEntry notification = new CollectEntry();
        notification.SetActionName(actionName);
        notification.SetDataItems(dataBaseList);
        Enqueue(notification);
    }
    /// <summary>
    /// 设备管理界面 ，点击应用管理中导入按钮统计
    /// </summary>
    /// <param name="actionName"></param>
    /// <param name="position"></param>
    /// <param name="importPosition"></param>
    public static void RecordImportAppPosition(string actionName, CollectPostion position, string importPosition)
    {
        List<CollectDataBase> dataBaseList = new List<CollectDataBase>();
        PositionInfo positionInfo = new PositionInfo("Position", position.ToString());
        dataBaseList.Add(positionInfo);
        // Adds a second item after the position, built from the importPosition string as passed.
        ImportAppPositionInfo impAppInfo = new ImportAppPositionInfo("ImportAppPosition", importPosition);
        dataBaseList.Add(impAppInfo);
        CollectEntry notification = new CollectEntry();
        notification.SetActionName(actionName);
        notification.SetDataItems(dataBaseList);
        Enqueue(notification);
    }
    /// <summary>
    /// 记录点击截图技巧
    /// </summary>
    public static void RecordScreenShot()
    {
        DataCollector.RecordAction(CollectAction.ScreenShot);
    }
    /// <summary>
    /// 点击立即检查 按钮数据
    /// </summary>
    /// <param name="sourceDevice"></param>
    /// <param name="lastCheckTime"></param>
    public static void RecordExaminationRate(Device3 sourceDevice, DateTime lastCheckTime)
    {
        List<CollectDataBase> dataBaseList = new List<CollectDataBase>();
        if (sourceDevice != null)
        {
            CollectDeviceInfo deviceInfo = new CollectDeviceInfo(sourceDevice, "");
            dataBaseList.Add(deviceInfo);
        }
        // Measured against local time at the call, so the bucket depends on how long ago the last
        // check was.
        TimeSpan ts = DateTime.Now - lastCheckTime;
        // Every branch below assigns timeRange, so this initial value is never what gets sent.
        string timeRange = "1to3h";
        if (ts.TotalHours <= 3)
        {
            // Any gap up to 3 hours lands here, including zero and negative gaps (a lastCheckTime
            // ahead of now).
            timeRange = "1to3h";
        }
        else if (ts.TotalHours > 3 && ts.TotalHours <= 6)
        {
            timeRange = "3to6h";
        }
        else if (ts.TotalHours > 6 && ts.TotalHours <= 24)
        {
            // Each upper bound is inclusive. For example, a gap of exactly 24 hours gives
            // "6to24h", and 24.5 hours gives "24to72h".
            timeRange = "6to24h";
        }
        else if (ts.TotalHours > 24 && ts.TotalHours <= 72)
        {
            timeRange = "24to72h";
        }
        else if (ts.TotalHours > 72 && ts.TotalHours <= 168)
        {
            timeRange = "72to168h";
        }
        else
        {
            // Anything over 168 hours ends up here; for example, a 200-hour gap gives "Over168h".
            timeRange = "Over168h";
        }
        ExaminationRateInfo examinationRateInfo = new ExaminationRateInfo("ExaminationRate", timeRange);
        dataBaseList.Add(examinationRateInfo);

        CollectEntry notification = new CollectEntry();
        // The action is fixed: every call records ClickExamination, whatever screen it comes from.
        notification.SetActionName(CollectAction.ClickExamination.ToString());
        notification.SetDataItems(dataBaseList);
        Enqueue(notification);
    }
    /// <summary>
    /// 设备管理界面下：短信界面点击“发送”
    /// </summary>
    /// <param name="sourceDevice"></param>
    public static void RecordSendSms(Device3 sourceDevice)
    {
        List<CollectDataBase> dataBaseList = new List<CollectDataBase>();
        if (sourceDevice != null)
        {
            // Uses CollectSendSMSInfo rather than CollectDeviceInfo, and has no fallback device: a
            // null device sends an empty item list.
            CollectSendSMSInfo deviceInfo = new CollectSendSMSInfo(sourceDevice, "");
            dataBaseList.Add(deviceInfo);
        }
        CollectEntry notification = new CollectEntry();
        // The action name is a string literal, not taken from CollectAction.
        notification.SetActionName("SendSMS");
        notification.SetDataItems(dataBaseList);
        Enqueue(notification);
    }
}
