/*
 * Event arguments that carry a task item with its previous and current state, fixed at
 * construction and read through accessor methods.
 */
using System;



using ZALRELIN.TaskManagement;

public partial class TaskStateChangedEventArgs : EventArgs

{

	private TaskState oldState;

	private TaskState newState;

	public TaskStateChangedEventArgs(TaskItem item, TaskState previousState, TaskState currentState)

	{

		taskItem = item;

		oldState = previousState;

		newState = currentState;

	}

	public TaskItem TaskItem()

	{

		return taskItem;

	}

	public TaskState OldState()

	{

		return oldState;

	}

	public TaskState NewState()

	{

		return newState;

	}

}
