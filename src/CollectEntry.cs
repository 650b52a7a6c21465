using System.Collections.Generic;
using ZALRELIN.UI.DataCollectUtil;

/// <summary>
/// One queued analytics event: its action name, the data items sent with it, and whether an upload
/// pass has claimed it.
/// </summary>
public class CollectEntry : IStatusSource
{
    private string actionName; // 消息名称
    /// <summary>
    /// Once an upload pass takes this entry it is set to true, and it is never set back to false.
    /// </summary>
    private bool isDone; // 是否提交后台
    private List<CollectDataBase> dataItems; // 通知数据

    public string GetActionName()
    {
        return this.actionName;
    }

    public void SetActionName(string name)
    {
        this.actionName = name;
    }

    public List<CollectDataBase> GetDataItems()
    {
        return this.dataItems;
    }

    public void SetDataItems(List<CollectDataBase> items)
    {
        this.dataItems = items;
    }

    public bool GetIsDone()
    {
        return this.isDone;
    }

    public void SetIsDone(bool done)
    {
        this.isDone = done;
    }

    /// <summary>An entry is queued once its action's data is collected: its collection has ended.</summary>
    public ProcessState GetState()
    {
        return ProcessState.End;
    }
}
