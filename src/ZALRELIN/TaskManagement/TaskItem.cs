/*
 * Base class for a unit of work that moves through TaskState values under a TaskManager and can
 * also be waited on as an IAsyncResult. Execute (or Start) arms the task by putting it into
 * Waiting and notifying the manager. Launch then runs Run on the thread pool or inline, depending
 * on the stored execute mode. Run calls OnInitialize once and then OnRun; on the asynchronous path
 * it ends with Complete, which turns any terminal request into the final state, raises Completed
 * and sets the wait handle. A stop request on a running or paused task only records
 * requestedState, which Complete applies at the end.
 */
using System;
using System.Threading;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using WUL.Localization;

namespace ZALRELIN.TaskManagement
{
	public abstract partial class TaskItem : IXmlFilter, BackgroundTask2
	{
		/// <summary>
		/// Sets the defaults: the task is counted as working, removed on completion, and given the
		/// next id.
		/// </summary>
		public TaskItem()
		{
			invokeSyncObject = new object();
			countWorking = true;
			removeOnCompleted = true;
			id = NextId();
		}

		/// <summary>
		/// Chains to the default constructor, so the task gets a fresh id before its name and type
		/// are set.
		/// </summary>
		public TaskItem(string taskName, string type):this()
		{
			name = taskName;
			taskType = type;
		}

		/// <summary>
		/// Does not chain to the default constructor and draws no new id; the id, names and states
		/// all come from LoadFromXml, which also raises lastId.
		/// </summary>
		public TaskItem(XmlElement element)
		{
			invokeSyncObject = new object();
			countWorking = true;
			removeOnCompleted = true;
			LoadFromXml(element);
		}

		#region 析构与释放

		/// <summary>
		/// Runs only if Dispose was not called. It still removes the task from its manager's list
		/// unless a Run is in progress.
		/// </summary>
		~TaskItem()
		{
			ReleaseFromManager(false);
			isDisposed = true;
		}

		/// <summary>
		/// This is an explicit interface member, so it is reached only through an IDisposable
		/// reference; the isDisposed guard makes a second call do nothing.
		/// </summary>
		void IDisposable.Dispose()
		{
			if (isDisposed)
				return;

			isDisposed = true;
			ReleaseFromManager(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Removal is skipped while isWorking is true, so a task disposed mid-run stays listed.
		/// Copying taskManager to a local keeps the check and the call on the same reference.
		/// </summary>
		protected virtual void ReleaseFromManager(bool disposing)
		{
			if (isWorking)
				return;

			TaskManager manager = taskManager;
			if (manager != null)
				manager.GetTasks().RemoveItem(this);
		}

		#endregion

		#region 属性

		public TaskManager Owner
		{
			get { return taskManager; }
		}

		/// <summary>
		/// Returns the position in the owner's task list, or -1 when the task has no owner.
		/// </summary>
		public int Index
		{
			get
			{
				if (taskManager != null)
					return taskManager.GetTasks().IndexOfItem(this);

				return -1;
			}
		}

		public int Id
		{
			get { return id; }
		}

		/// <summary>
		/// Never returns null: an unset name yields an empty string.
		/// </summary>
		string BackgroundTask2.i()
		{
			if (name == null)
				return "";

			return name;
		}

		/// <summary>
		/// Null, empty or unchanged names are ignored, so NameChanged fires only on a real change.
		/// </summary>
		public void SetName(string value)
		{
			if (value == name || string.IsNullOrEmpty(value))
				return;

			name = value;
			OnNameChanged(new TaskEventArgs2(this));
		}

		public string TaskType
		{
			get { return taskType; }
			protected set { taskType = value; }
		}

		public virtual bool CanPause
		{
			get { return State == TaskState.Waiting; }
		}

		/// <summary>
		/// While AppUtil.IsBusy is true, writes and their events are dropped. The old value is
		/// captured first so the args carry the transition, e.g. Waiting to Running.
		/// </summary>
		public TaskState State
		{
			get { return state; }
			private set
			{
				if (AppUtil.IsBusy)
					return;

				if (value != state)
				{
					TaskState taskState = state;
					state = value;
					OnStateChanged(new TaskStateChangedEventArgs(this, taskState, value));
					OnStateTextChanged(new TaskEventArgs2(this));
				}
			}
		}

		public TaskState RequestedState
		{
			get { return requestedState; }
			set { RequestState(value); }
		}

		protected bool RemoveOnCompleted
		{
			get { return removeOnCompleted; }
			set { removeOnCompleted = value; }
		}

		/// <summary>
		/// Text loaded from XML overrides the state-derived text until Execute clears it.
		/// </summary>
		public virtual string StateText
		{
			get
			{
				if (!string.IsNullOrEmpty(saveStateText))
					return saveStateText;

				switch (state)
				{
					case TaskState.None:
						return ML.GetText("TaskState.None", "");

					case TaskState.Waiting:
						return ML.GetText("TaskState.Waiting", "Pending");

					case TaskState.Running:
						return ML.GetText("TaskState.Running", "Running");

					case TaskState.Paused:
						return ML.GetText("TaskState.Paused", "Paused");

					case TaskState.Stopped:
						return ML.GetText("TaskState.Stopped", "Stopped");

					case TaskState.Finished:
						return ML.GetText("TaskState.Finished", "Finished");

					case TaskState.Failed:
						return ML.GetText("TaskState.Failed", "Failed");

					case TaskState.Cancelled:
						return ML.GetText("TaskState.Cancelled", "Cancelled");
				}
				return ML.GetText("TaskState.Unknown", "Unknown");
			}
		}

		public string ErrorText
		{
			get { return errorText; }
		}

		public bool IsRunning
		{
			get { return state == TaskState.Running; }
		}

		public bool IsRunningOrPaused
		{
			get { return state == TaskState.Running || state == TaskState.Paused; }
		}

		bool BackgroundTask2.m()
		{
			return state == TaskState.Cancelled || requestedState == TaskState.Cancelled;
		}

		/// <summary>
		/// Like IsFailed, IsStopped and BackgroundTask2.m, this is also true when the state is only
		/// requested and not yet applied.
		/// </summary>
		public bool IsPaused
		{
			get { return state == TaskState.Paused || requestedState == TaskState.Paused; }
		}

		public bool IsFailed
		{
			get { return State == TaskState.Failed || requestedState == TaskState.Failed; }
		}

		public bool IsStopped
		{
			get { return State == TaskState.Stopped || requestedState == TaskState.Stopped; }
		}

		public bool IsWorking
		{
			get { return isWorking; }
		}

		/// <summary>
		/// True only while Run is in progress and no pause, stop, failure or cancel request is
		/// pending.
		/// </summary>
		public bool IsWorkingWell
		{
			get { return isWorking && (requestedState == TaskState.None || requestedState == TaskState.Running); }
		}

		public int ProgressPercentage
		{
			get { return progressPercentage; }
			protected set { progressPercentage = value; }
		}

		public bool CountWorking
		{
			get { return countWorking; }
			protected set { countWorking = value; }
		}

		public object SyncRoot
		{
			get { return invokeSyncObject; }
		}

		public bool Saved
		{
			get { return saved; }
		}

		/// <summary>
		/// The event is created lazily with double-checked locking on SyncRoot. If the task has
		/// already completed, it is created set, so a late waiter does not block. SignalCompletion
		/// takes the same lock.
		/// </summary>
		WaitHandle IAsyncResult.AsyncWaitHandle
		{
			get
			{
				if (resetEvent == null)
				{
					lock (invokeSyncObject)
					{
						if (resetEvent == null)
						{
							resetEvent = new ManualResetEvent(false);
							if (isCompleted)
								resetEvent.Set();
						}
					}
				}

				return resetEvent;
			}
		}

		bool IAsyncResult.IsCompleted
		{
			get { return isCompleted; }
		}

		/// <summary>
		/// Both conditions must hold, so a completed task that ended Stopped or Failed returns
		/// false.
		/// </summary>
		bool BackgroundTask2.k()
		{
			return isCompleted && state == TaskState.Finished;
		}

		bool IAsyncResult.CompletedSynchronously
		{
			get { return isCompleted && Synchronous; }
		}

		public bool Synchronous
		{
			get { return TaskExecuteMode.Synchronous == taskExecuteMode; }
		}

		object IAsyncResult.AsyncState
		{
			get { return null; }
		}

		bool BackgroundTask2.o()
		{
			return WaitForCompletion(-1);
		}

		/// <summary>
		/// Waits up to timeout milliseconds (-1 means no limit), and only if the task has not
		/// completed. A wait that times out returns false unless the state is already Finished.
		/// </summary>
		bool BackgroundTask2.b(int timeout)
		{
			if (!isCompleted)
			{
				WaitHandle waitHandle = ((IAsyncResult)this).AsyncWaitHandle;
				waitHandle.WaitOne(timeout, false);
			}

			return state == TaskState.Finished;
		}

		#endregion

		#region 事件

		public event ProgressChangedEventHandler ProgressChanged
		{
			add { progressChanged += value; }
			remove { progressChanged -= value; }
		}

		public event RefreshEventHandler StateChanged
		{
			add { stateChanged += value; }
			remove { stateChanged -= value; }
		}

		public event ErrorEventHandler StateTextChanged
		{
			add { stateTextChanged += value; }
			remove { stateTextChanged -= value; }
		}

		public event ErrorEventHandler NameChanged
		{
			add { nameChanged += value; }
			remove { nameChanged -= value; }
		}

		public event ErrorEventHandler Started
		{
			add { started += value; }
			remove { started -= value; }
		}

		public event CompletedEventHandler Completed
		{
			add { completed += value; }
			remove { completed -= value; }
		}

		public event EventHandler Canceling;

		public event TaskAsyncCompletedEventHandler AsyncCompleted;

		public event TaskProgressChangedEventHandler AsyncProgressChanged;

		public event TaskStepChangedEventHandler StepChanged;

		#endregion

		#region 方法

		/// <summary>
		/// lastId is static and shared by all tasks. LoadFromXml also raises it: after loading Id 7
		/// while lastId is 3, the next new task gets 8.
		/// </summary>
		private static int NextId()
		{
			lastId++;
			return lastId;
		}

		internal void AttachToManager(TaskManager manager)
		{
			HostInManager(manager);
		}

		internal void DetachFromManager()
		{
			UnhostFromManager();
		}

		/// <summary>
		/// Raises StateChanged with the same old and new state, so listeners refresh without a
		/// transition.
		/// </summary>
		internal void NotifyStateChanged()
		{
			OnStateChanged(new TaskStateChangedEventArgs(this, State, State));
			OnStateTextChanged(new TaskEventArgs2(this));
		}

		/// <summary>
		/// Shared entry point for the thread-pool and inline paths. Setting isWorking first makes
		/// Launch, RequestRun, UnhostFromManager and ReleaseFromManager treat the task as busy.
		/// </summary>
		internal void Run(object argument)
		{
			isCompleted = false;
			isWorking = true;
			try
			{
				try
				{
					// A ThreadStateException is ignored and the work runs in whatever apartment
					// the thread already has.
					try { Thread.CurrentThread.TrySetApartmentState(ApartmentState.MTA); } catch (ThreadStateException) { }
					// A task already Finished skips the hooks but still passes through Complete
					// below.
					if (State != TaskState.Finished)
					{
						if (progressPercentage == 0)
							OnProgressChanged(new ProgressWithFlagsEventArgs(progressPercentage, (object)null));

						// OnInitialize runs only on this instance's first Run; restarts call only
						// OnRun.
						if (!isInitialized)
						{
							isInitialized = true;
							OnInitialize(argument);
						}

						OnRun(argument);
					}
				}
				catch (Exception ex)
				{
					// An exception from the hooks becomes Failed and is logged, not rethrown, so
					// the finally block still completes the task.
					State = TaskState.Failed;
					Trace.TraceError(ex.Message);
					Trace.TraceError(ex.StackTrace);
				}
			}
			finally
			{
				try
				{
					// Only asynchronous runs are completed here; Run never calls Complete in
					// Synchronous mode.
					if (taskExecuteMode == TaskExecuteMode.Asynchronous)
						Complete(argument);
				}
				catch (Exception ex)
				{
					Trace.TraceError(ex.Message);
					Trace.TraceError(ex.StackTrace);
				}
			}
		}

		/// <summary>
		/// Terminal requests override the current state, and any still-active state counts as a
		/// normal finish. A running task with requestedState Stopped ends Stopped; with None it
		/// ends Finished and reports 100% if below.
		/// </summary>
		protected virtual void Complete(object argument)
		{
			switch (requestedState)
			{
				case TaskState.Stopped:
				case TaskState.Finished:
				case TaskState.Failed:
				case TaskState.Cancelled:
					State = requestedState;
					break;
			}

			savedBeforePauseState = TaskState.None;
			if (State == TaskState.Running || State == TaskState.Waiting || State == TaskState.Paused)
				State = TaskState.Finished;

			if (State == TaskState.Finished && progressPercentage < 100)
				OnProgressChanged(new ProgressWithFlagsEventArgs(100, (object)null));

			// isCompleted is set before the handlers run. The wait handle is set last, after the
			// handlers and the manager bookkeeping.
			isCompleted = true;
			TaskStateWithDataEventArgs e = new TaskStateWithDataEventArgs(this, State);
			OnCompleted(e);
			SignalCompletion();
		}

		protected void SignalCompletion()
		{
			lock (invokeSyncObject)
			{
				isCompleted = true;
				if (resetEvent != null)
					resetEvent.Set();
			}
		}

		/// <summary>
		/// Delegates to LoadFromXml, so a match also loads the element into this task;
		/// IsIgnoredElement likewise writes the task into the element.
		/// </summary>
		bool IXmlFilter.IsMatchingElement(XmlElement element)
		{
			return LoadFromXml(element);
		}

		bool IXmlFilter.IsIgnoredElement(XmlElement element)
		{
			return SaveToXml(element);
		}

		/// <summary>
		/// A second call while hosted is ignored, keeping the first manager. A task already Waiting
		/// is reported to the new manager at once.
		/// </summary>
		protected virtual void HostInManager(TaskManager manager)
		{
			if (isHosted)
				return;

			taskManager = manager;
			isHosted = true;
			if (state == TaskState.Waiting && manager != null)
			{
				manager.Notify(this, Quality.Quality0);
			}
		}

		/// <summary>
		/// isHosted is cleared at once, but a working task keeps its manager reference until
		/// OnCompleted sees isHosted false and drops it.
		/// </summary>
		protected virtual void UnhostFromManager()
		{
			isHosted = false;
			if (isWorking)
				return;
			ClearManagerReferences();
			taskManager = null;
		}

		/// <summary>
		/// Re-arms an idle or ended task. It clears the loaded text, the completion flag and any
		/// pending request, resets the wait handle so waiters block again, and stores the mode and
		/// argument for Launch. Paused only re-enters Waiting; Running and Finished are left as
		/// they are.
		/// </summary>
		public virtual void Execute(TaskExecuteMode executeMode, object argument)
		{
			switch (State)
			{
				case TaskState.None:
				case TaskState.Waiting:
				case TaskState.Stopped:
				case TaskState.Failed:
					{
						saveStateText = null;
						isCompleted = false;

						if (resetEvent != null)
							resetEvent.Reset();

						requestedState = TaskState.None;
						taskExecuteMode = executeMode;
						taskExecuteArgs = argument;
						EnterWaiting();
						break;
					}

				case TaskState.Paused:
					EnterWaiting();
					break;

				case TaskState.Running:
				case TaskState.Finished:
					break;

				case TaskState.Cancelled:
					Cancel();
					break;
			}
		}

		/// <summary>
		/// Progress resets to 0, raising the event only if it was not already 0.
		/// </summary>
		void EnterWaiting()
		{
			State = TaskState.Waiting;
			if (progressPercentage != 0)
			{
				progressPercentage = 0;
				OnProgressChanged(new ProgressWithFlagsEventArgs(progressPercentage, (object)null));
			}

			if (taskManager != null)
				taskManager.Notify(this, Quality.Quality0);
		}

		public void StartWithArgument(object argument)
		{
			Execute(TaskExecuteMode.Asynchronous, argument);
		}

		public void Start()
		{
			Execute(TaskExecuteMode.Asynchronous, (object)null);
		}

		/// <summary>
		/// From Waiting or Finished, an in-progress Run turns this into a run request; otherwise
		/// Run starts. Started is skipped for Finished, which runs only to pass through Complete.
		/// Asynchronous mode queues Run on the thread pool, and Synchronous mode runs it on the
		/// caller's thread.
		/// </summary>
		public virtual void Launch()
		{
			switch (State)
			{
				case TaskState.Waiting:
				case TaskState.Finished:
					if (isWorking)
						RequestRun();
					else
					{
						if (State != TaskState.Finished)
							OnStarted(new TaskEventArgs2(this));

						if (taskExecuteMode == TaskExecuteMode.Asynchronous)
							ThreadPool.QueueUserWorkItem(new WaitCallback(Run), taskExecuteArgs);
						else
							Run(taskExecuteArgs);
					}
					break;

				case TaskState.Paused:
					RequestRun();
					break;

				case TaskState.Running:
				case TaskState.Stopped:
					break;
			}
		}

		/// <summary>
		/// Re-executes with the mode and argument stored by the last Execute; a paused task is
		/// asked to run instead.
		/// </summary>
		public void Restart()
		{
			switch (State)
			{
				case TaskState.None:
				case TaskState.Waiting:
				case TaskState.Stopped:
				case TaskState.Failed:
					Execute(taskExecuteMode, taskExecuteArgs);
					break;

				case TaskState.Paused:
					RequestRun();
					break;

				case TaskState.Running:
				case TaskState.Finished:
					break;
			}
		}

		/// <summary>
		/// Clearing savedBeforePauseState makes a later ResumeFromPause restart the task.
		/// </summary>
		public virtual void RequestStop()
		{
			switch (State)
			{
				case TaskState.Waiting:
				case TaskState.Running:
				case TaskState.Paused:
					savedBeforePauseState = TaskState.None;
					RequestedState = TaskState.Stopped;
					break;
			}
		}

		/// <summary>
		/// Remembers whether the task was Waiting or Running, for ResumeFromPause.
		/// </summary>
		public virtual void RequestPause()
		{
			switch (State)
			{
				case TaskState.Waiting:
				case TaskState.Running:
					savedBeforePauseState = State;
					RequestedState = TaskState.Paused;
					break;
			}
		}

		/// <summary>
		/// Acts only when no Run is in progress. Only Finished uses Launch; the other listed states
		/// use Restart, and Cancelled matches no case.
		/// </summary>
		public virtual void ResumeFromPause()
		{
			if (!IsWorking)
			{
				switch (savedBeforePauseState)
				{
					case TaskState.Finished:
						Launch();
						break;

					case TaskState.None:
					case TaskState.Waiting:
					case TaskState.Running:
					case TaskState.Paused:
					case TaskState.Stopped:
					case TaskState.Failed:
						this.Restart();
						break;
				}
			}
		}

		/// <summary>
		/// On a Waiting task with Run active, the request is recorded for the running code. Paused
		/// re-enters Waiting, and None, Stopped and Failed are restarted.
		/// </summary>
		public virtual void RequestRun()
		{
			switch (State)
			{
				case TaskState.Waiting:
					if (isWorking)
					{
						RequestedState = TaskState.Running;
						savedBeforePauseState = TaskState.None;
					}
					else
						Launch();
					break;

				case TaskState.Paused:
					EnterWaiting();
					break;

				case TaskState.None:
				case TaskState.Stopped:
				case TaskState.Failed:
					{
						if (savedBeforePauseState != TaskState.None)
							Restart();

						Restart();
						break;
					}

				case TaskState.Running:
				case TaskState.Finished:
					break;
			}
		}

		/// <summary>
		/// A pending stop or cancel takes precedence, so a failure report does not overwrite it.
		/// </summary>
		public virtual void RequestFailure()
		{
			switch (State)
			{
				case TaskState.Waiting:
				case TaskState.Running:
				case TaskState.Paused:
					if (RequestedState != TaskState.Cancelled && RequestedState != TaskState.Stopped)
						RequestedState = TaskState.Failed;

					break;
			}
		}

		/// <summary>
		/// Only the message is kept. A null exception still requests failure but leaves errorText
		/// unchanged.
		/// </summary>
		public void Fail(Exception exception)
		{
			RequestFailure();
			if (null != exception)
			{
				errorText = exception.Message;
				Trace.WriteLine(string.Format("TaskItem Failed except:{0}", exception.Message));
			}
		}

		public void FailWithMessage(string message)
		{
			RequestFailure();
			errorText = message;
			Trace.WriteLine(">>>>>>>>>>>>>>>>>>>>>" + message);
		}

		/// <summary>
		/// The request is always recorded, but while the task is Running or Paused only Running,
		/// Paused and Waiting apply at once. Stopping a running task leaves State Running with
		/// requestedState Stopped.
		/// </summary>
		void ApplyRequestedState(TaskState newState)
		{
			if (AppUtil.IsBusy)
				return;

			requestedState = newState;

			if (!IsRunningOrPaused)
				State = newState;
			else if (newState == TaskState.Running)
				State = newState;
			else if (newState == TaskState.Paused)
				State = newState;
			else if (newState == TaskState.Waiting)
				State = newState;
		}

		/// <summary>
		/// Requests equal to the current state are ignored, and Finished cannot be requested.
		/// Failed and Cancelled skip ApplyRequestedState and change State immediately, even while
		/// Running.
		/// </summary>
		protected void RequestState(TaskState newState)
		{
			if (AppUtil.IsBusy)
				return;

			if (newState != State)
			{
				switch (newState)
				{
					case TaskState.Waiting:
					case TaskState.Running:
						// These can be changed normal.
						ApplyRequestedState(newState);
						break;

					case TaskState.Paused:
						if (State == TaskState.Running || State == TaskState.Waiting)
							ApplyRequestedState(newState);
						break;

					case TaskState.Stopped:
						if (State == TaskState.Waiting || IsRunningOrPaused)
							ApplyRequestedState(newState);
						break;

					case TaskState.Failed:
					case TaskState.Cancelled:
						if (state == TaskState.Waiting || state == TaskState.None || state == TaskState.Stopped || state == TaskState.Running || state == TaskState.Paused)
						{
							requestedState = newState;
							State = newState;
						}
						break;

					case TaskState.Finished:
						break;
				}
			}
		}

		protected virtual void OnInitialize(object argument)
		{
		}

		/// <summary>
		/// The task is marked working and Running before Started handlers and the manager are told.
		/// </summary>
		protected virtual void OnStarted(TaskEventArgs2 e)
		{
			isWorking = true;
			State = TaskState.Running;

			if (started != null)
				started(this, e);

			if (taskManager != null)
				taskManager.HandleTaskStateChanged(e);
		}

		/// <summary>
		/// Progress is stored even while paused, but the event is suppressed in that state. The
		/// flags are set on the args after the handlers have run.
		/// </summary>
		protected virtual void OnProgressChanged(ProgressWithFlagsEventArgs e)
		{
			progressPercentage = e.ProgressPercentage;

			if (state != TaskState.Paused && progressChanged != null)
				progressChanged(this, e);

			e.SetIsCompleted(RequestedState == TaskState.Cancelled);
			e.SetIsCancelled(RequestedState == TaskState.Paused);
		}

		protected virtual void OnStateChanged(TaskStateChangedEventArgs e)
		{
			if (AppUtil.IsBusy)
				return;

			if (stateChanged != null)
				stateChanged(this, e);

			if (taskManager != null)
				taskManager.HandleTaskStarted(e);
		}

		protected virtual void OnStateTextChanged(TaskEventArgs2 e)
		{
			if (AppUtil.IsBusy)
				return;

			if (stateTextChanged != null)
				stateTextChanged(this, e);
		}

		protected virtual void OnNameChanged(TaskEventArgs2 e)
		{
			if (AppUtil.IsBusy)
				return;

			if (nameChanged != null)
				nameChanged(this, e);
		}

		/// <summary>
		/// While AppUtil.IsBusy is true, this returns early and isWorking stays true. Cancelled
		/// tasks, and Finished tasks with RemoveOnCompleted set, are unhosted. Other outcomes keep
		/// the manager, unless the task was unhosted during the run; then the deferred references
		/// are dropped now.
		/// </summary>
		protected virtual void OnCompleted(TaskStateWithDataEventArgs e)
		{
			if (AppUtil.IsBusy)
				return;

			if (completed != null)
				completed(this, e);

			isWorking = false;
			if (taskManager != null)
				taskManager.HandleTaskFinished(e);

			if (e.State() != TaskState.Cancelled && (e.State() != TaskState.Finished || !removeOnCompleted))
			{
				if (!isHosted)
				{
					ClearManagerReferences();
					taskManager = null;
				}
			}
			else
				UnhostFromManager();
		}

		protected void OnCanceling(EventArgs e)
		{
			EventHandler handler = Canceling;
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// With an owner, the task is removed from the owner's list and true is returned; without
		/// one, only references are cleared and false is returned.
		/// </summary>
		public virtual bool Cancel()
		{
			if (taskManager != null)
			{
				taskManager.GetTasks().RemoveItem(this);
				return true;
			}

			ClearManagerReferences();
			return false;
		}

		/// <summary>
		/// Every attribute is parsed without a default, so a missing or malformed Id,
		/// ProgressPercentage or enum attribute throws. Returns true only for a task not yet
		/// Finished.
		/// </summary>
		public virtual bool LoadFromXml(XmlElement element)
		{
			if (element.Name != elementName)
				return false;

			id = int.Parse(element.GetAttribute("Id"));
			if (id > lastId)
				lastId = id;

			name = element.GetAttribute("Name");
			taskType = element.GetAttribute("Type");
			taskExecuteMode = (TaskExecuteMode)Enum.Parse(typeof(TaskExecuteMode), element.GetAttribute("TaskExecuteMode"));
			state = (TaskState)Enum.Parse(typeof(TaskState), element.GetAttribute("State"));
			// SaveState, which SaveToXml fills from the current state, is read back into
			// savedBeforePauseState.
			savedBeforePauseState = (TaskState)Enum.Parse(typeof(TaskState), element.GetAttribute("SaveState"));
			requestedState = (TaskState)Enum.Parse(typeof(TaskState), element.GetAttribute("RequestedState"));
			progressPercentage = int.Parse(element.GetAttribute("ProgressPercentage"));
			saveStateText = element.GetAttribute("StateText");

			return state != TaskState.Finished;
		}

		/// <summary>
		/// The concrete type name is recorded under classAttributeName. Active states are saved as
		/// inactive ones, Waiting as None and Running or Paused as Stopped, so a reloaded task
		/// never starts mid-run. The unmapped state goes under SaveState, and the displayed
		/// StateText becomes the override on load.
		/// </summary>
		public virtual bool SaveToXml(XmlElement element)
		{
			if (element.Name != elementName)
				return false;

			element.SetAttribute(classAttributeName, GetType().FullName);
			element.SetAttribute("Id", id.ToString());
			element.SetAttribute("Name", name);
			element.SetAttribute("Type", taskType);
			element.SetAttribute("TaskExecuteMode", taskExecuteMode.ToString());
			element.SetAttribute("SaveState", state.ToString());
			element.SetAttribute("StateText", StateText);

			TaskState taskState = state;
			switch (taskState)
			{
				case TaskState.Waiting:
					taskState = TaskState.None;
					break;

				case TaskState.Running:
				case TaskState.Paused:
					taskState = TaskState.Stopped;
					break;
			}

			element.SetAttribute("State", taskState.ToString());
			element.SetAttribute("RequestedState", requestedState.ToString());
			element.SetAttribute("ProgressPercentage", progressPercentage.ToString());

			saved = true;

			return true;
		}

		#endregion
	}
}
