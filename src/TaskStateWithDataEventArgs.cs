/*
 * Event arguments that pair a task item and its state with an optional data object, which stays
 * null until SetData is called.
 */
using System;



using ZALRELIN.TaskManagement;

public partial class TaskStateWithDataEventArgs : EventArgs

{

	private TaskState state;

	private object data;

	public TaskStateWithDataEventArgs(TaskItem item, TaskState taskState)

	{

		taskItem = item;

		state = taskState;

	}

	public TaskItem TaskItem()

	{

		return taskItem;

	}

	public TaskState State()

	{

		return state;

	}

	public object Data()

	{

		return data;

	}

	public void SetData(object value)

	{

		data = value;

	}

}
