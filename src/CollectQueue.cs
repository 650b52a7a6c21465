using System.Collections.Generic;

/// <summary>The queue of usage entries waiting for upload; inserts and removals may come from any thread.</summary>
public class CollectQueue<T>
{
    private readonly List<T> items = new List<T>();

    public int Count
    {
        get
        {
            lock (this.items)
            {
                return this.items.Count;
            }
        }
    }

    public T this[int index]
    {
        get
        {
            lock (this.items)
            {
                return this.items[index];
            }
        }
    }

    public void Insert(int index, T item)
    {
        lock (this.items)
        {
            this.items.Insert(index, item);
        }
    }

    public bool Remove(T item)
    {
        lock (this.items)
        {
            return this.items.Remove(item);
        }
    }
}

/// <summary>Where the state of an action that reports usage data stands.</summary>
public enum ProcessState
{
    Start,
    Running,
    End
}

/// <summary>Something whose progress the usage data follows.</summary>
public interface IStatusSource
{
    ProcessState GetState();
}

/// <summary>The usage actions DataCollector records; the name of each is the action sent.</summary>
public enum CollectAction
{
    Start, Quit, Purchase, Register, Register_RegisterOK, Register_RegisterFail, FAQClick, AboutUs, Update, Livechat,
    ClickReview, ClickTutorial, Feedback, Feedback_FeedbackSuccess, Connect, Connect_ConnectSuccess, Connect_ConnectFail,
    Connect_ConnectFail_DeviceAuth, Connect_ConnectFail_SearchDriver, Connect_ConnectFail_DownloadDriver,
    Connect_ConnectFail_InstallDriver, Connect_ConnectFail_DeviceSleeping, Connect_ConnectFail_DeviceWiFiError,
    Connect_ConnectFail_WaitReady, Connect_ConnectFail_USBDebugging, Connect_ConnectFail_Decompress, Connect_ConnectFail_UnPlug,
    ClickChangeDevice, FileManageFromDeviceManage, ClickBackup, ClickExamination, ScreenShot
}

/// <summary>Where in the window an action was started; the name is the value sent.</summary>
public enum CollectPostion
{
    Toolbar,
    HomePage,
    DeviceManage,
    ContextMenu
}

namespace WsConverter
{
}
