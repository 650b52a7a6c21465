// The program's own task framework: the other half of TaskItem, with its fields, its work
using System;
using System.ComponentModel;
using System.Threading;

namespace ZALRELIN.TaskManagement
{
    // (OnRun), waiting, stopping and removal from its manager.
    public abstract partial class TaskItem
    {
        private const string elementName = "Task";
        private const string classAttributeName = "ClassName";
        private static int lastId;

        private readonly object invokeSyncObject;
        private int id;
        private string name;
        private string taskType;
        private volatile TaskState state;
        private volatile TaskState requestedState;
        private TaskState savedBeforePauseState;
        private TaskExecuteMode taskExecuteMode;
        private object taskExecuteArgs;
        private volatile int progressPercentage;
        private bool countWorking;
        private bool removeOnCompleted;
        private string errorText;

        /// <summary>
        /// State text restored from XML; it stands for the computed text until the task runs again.
        /// </summary>
        protected string saveStateText;

        private volatile bool isWorking;
        private volatile bool isCompleted;
        private bool isInitialized;
        private bool isDisposed;
        private bool isHosted;
        private bool saved;
        private ManualResetEvent resetEvent;
        private TaskManager taskManager;

        private ProgressChangedEventHandler progressChanged;
        private RefreshEventHandler stateChanged;
        private ErrorEventHandler stateTextChanged;
        private ErrorEventHandler nameChanged;
        private ErrorEventHandler started;
        private CompletedEventHandler completed;

        /// <summary>
        /// The task's work, run by Launch on a thread-pool thread (or on the caller's thread in
        /// synchronous mode). It checks IsStopped, IsPaused and the cancel request itself.
        /// </summary>
        protected virtual void OnRun(object argument)
        {
        }

        /// <summary>
        /// Waits at most timeout milliseconds (-1 for no limit) for the task to complete; true
        /// when it ended Finished.
        /// </summary>
        public bool WaitForCompletion(int timeout)
        {
            if (!isCompleted)
            {
                ((IAsyncResult)this).AsyncWaitHandle.WaitOne(timeout, false);
            }
            return state == TaskState.Finished;
        }

        /// <summary>
        /// Stops the task: a waiting task stops at once, a running one when its work returns.
        /// </summary>
        public virtual void Stop()
        {
            RequestStop();
        }

        /// <summary>
        /// Takes the task out of its manager's list; a finished task, which no longer knows its
        /// manager, out of the program's one manager.
        /// </summary>
        public void Remove()
        {
            (taskManager ?? TaskManager.Instance).GetTasks().RemoveItem(this);
        }

        /// <summary>
        /// Drops pending pause, stop or run requests, so the task answers to new ones.
        /// </summary>
        public void UnLock()
        {
            requestedState = TaskState.None;
            savedBeforePauseState = TaskState.None;
        }

        /// <summary>
        /// Releases what the task holds for its work once it leaves its manager.
        /// </summary>
        public virtual void ReleaseResources()
        {
            taskExecuteArgs = null;
        }

        /// <summary>
        /// The number of items the task handled, for tasks that count their items: a device
        /// task's completed count (its ICountable length counts the failed ones).
        /// </summary>
        public int GetProcessedCount()
        {
            if (this is IDeviceTask deviceTask)
            {
                return deviceTask.GetCompletedCount();
            }
            ICountable countable = this as ICountable;
            if (countable == null)
            {
                return 0;
            }
            return countable.Length();
        }

        private void ClearManagerReferences()
        {
            isHosted = false;
            ReleaseResources();
        }

        void BackgroundTask2.n()
        {
            RequestStop();
        }

        void IProgressReporter.cm(ProgressChangedEventHandler handler)
        {
            progressChanged += handler;
        }
    }
}
