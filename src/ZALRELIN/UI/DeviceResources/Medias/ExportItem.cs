/*
 * Abstract base for one item of a batch export. Subclasses implement Execute and NeedSize, set the
 * protected name and result, and call OnBegin and OnComplete to raise the Begin and Complete
 * events. Name, the Tag getter, Result and both events are reachable only through
 * IBatchExportItem, while the public Tag is write-only.
 */
using System;

namespace ZALRELIN.UI.DeviceResources.Medias
{
	public abstract class ExportItem : IBatchExportItem
	{
		protected RepeatMode result;

		private object tag;

		protected string name;

		private EventHandler Begin;

		private EventHandler Complete;

		public abstract void Execute(BatchExportTask task);

		public abstract long NeedSize { get; }

		protected virtual void OnComplete()
		{
			// Copying the delegate to a local first means that if another thread unsubscribes
			// between the null check and the call, the call cannot hit a null reference.
			EventHandler complete = Complete;
			if (complete != null)
			{
				complete(this, EventArgs.Empty);
			}
		}

		protected virtual void OnBegin()
		{
			EventHandler begin = Begin;
			if (begin != null)
			{
				begin(this, EventArgs.Empty);
			}
		}

		string IBatchExportItem.Name
		{
			get
			{
				return name;
			}
		}

		object IBatchExportItem.Tag
		{
			get
			{
				return tag;
			}
		}

		public object Tag
		{
			set
			{
				tag = value;
			}
		}

		RepeatMode IBatchExportItem.Result
		{
			get
			{
				return result;
			}
		}

		event EventHandler IBatchExportItem.Begin
		{
			add
			{
				// Lock-free subscribe: the combined delegate is stored only if Begin still holds
				// the value it was built from. Otherwise the loop retries with the newer value, so
				// concurrent adds and removes are not lost.
				EventHandler eventHandler = Begin;
				EventHandler previous;
				do
				{
					previous = eventHandler;
					EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
					eventHandler = System.Threading.Interlocked.CompareExchange(ref Begin, combined, previous);
				}
				while (eventHandler != previous);
			}
			remove
			{
				EventHandler eventHandler = Begin;
				EventHandler previous;
				do
				{
					previous = eventHandler;
					EventHandler combined = (EventHandler)Delegate.Remove(previous, value);
					eventHandler = System.Threading.Interlocked.CompareExchange(ref Begin, combined, previous);
				}
				while (eventHandler != previous);
			}
		}

		event EventHandler IBatchExportItem.Complete
		{
			add
			{
				EventHandler eventHandler = Complete;
				EventHandler previous;
				do
				{
					previous = eventHandler;
					EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
					eventHandler = System.Threading.Interlocked.CompareExchange(ref Complete, combined, previous);
				}
				while (eventHandler != previous);
			}
			remove
			{
				EventHandler eventHandler = Complete;
				EventHandler previous;
				do
				{
					previous = eventHandler;
					EventHandler combined = (EventHandler)Delegate.Remove(previous, value);
					eventHandler = System.Threading.Interlocked.CompareExchange(ref Complete, combined, previous);
				}
				while (eventHandler != previous);
			}
		}
	}
}
