/*
 * Tracks which step of type U a task is in, saves it to and loads it from the "TaskStep" XML
 * attribute, and reports step changes to subscribers. SetStep fires the step-changed event,
 * refreshes the state text, resets progress and clears startNotified. The next progress report
 * then marks the step as started and refreshes the state text once. While the task runs or has
 * failed, the state text shows the step name.
 */
using System;
using System.Threading;
using System.Xml;
using ZALRELIN.TaskManagement;

public abstract partial class ExportImportTaskBase<T, U> : TaskItem
	where T : ExportImportTaskBase<T, U>
{
	public U GetStep()
	{
		return currentStep;
	}

	protected void SetStep(U newStep)
	{
		// Setting the current step again does nothing: no event fires and startNotified stays as
		// it is.
		if (!newStep.Equals(currentStep))
		{
			U previousStep = currentStep;
			currentStep = newStep;
			OnStepChanged(new TaskEventArgs<T, U>((T)((ExportImportTaskBase<T, U>)this), previousStep, newStep));
			// This is cleared after the event, so the next progress report through the override
			// refreshes the state text.
			startNotified = false;
		}
	}

	public bool IsStartNotified()
	{
		return startNotified;
	}

	public void AddStepChangedHandler(StepChangedHandler<T, U> handler)
	{
		StepChangedHandler<T, U> val = stepChanged;
		StepChangedHandler<T, U> val2;
		// Retries when another thread replaced stepChanged between the read and the swap, so
		// concurrent adds are not lost.
		do
		{
			val2 = val;
			StepChangedHandler<T, U> val3 = (StepChangedHandler<T, U>)(object)Delegate.Combine((Delegate)(object)val2, (Delegate)(object)handler);
			val = Interlocked.CompareExchange<StepChangedHandler<T, U>>(ref stepChanged, val3, val2);
		}
		while (val != val2);
	}

	public void RemoveStepChangedHandler(StepChangedHandler<T, U> handler)
	{
		StepChangedHandler<T, U> val = stepChanged;
		StepChangedHandler<T, U> val2;
		do
		{
			val2 = val;
			StepChangedHandler<T, U> val3 = (StepChangedHandler<T, U>)(object)Delegate.Remove((Delegate)(object)val2, (Delegate)(object)handler);
			val = Interlocked.CompareExchange<StepChangedHandler<T, U>>(ref stepChanged, val3, val2);
		}
		while (val != val2);
	}

	public ExportImportTaskBase(string targetName, string exportFolderName)
		: base(targetName, exportFolderName)
	{
	}

	public ExportImportTaskBase(XmlElement xmlElement)
		: base(xmlElement)
	{
	}

	public override bool LoadFromXml(XmlElement xmlElement)
	{
		bool result = base.LoadFromXml(xmlElement);
		// U must be an enum type; missing or unknown attribute text makes Enum.Parse throw.
		currentStep = (U)Enum.Parse(typeof(U), xmlElement.GetAttribute("TaskStep"));
		return result;
	}

	public override bool SaveToXml(XmlElement xmlElement)
	{
		bool result = base.SaveToXml(xmlElement);
		xmlElement.SetAttribute("TaskStep", currentStep.ToString());
		return result;
	}

	protected virtual void OnStepChanged(TaskEventArgs<T, U> e)
	{
		StepChangedHandler<T, U> result = stepChanged;
		result?.Invoke((T)((ExportImportTaskBase<T, U>)this), e);
		OnStateTextChanged(new TaskEventArgs2(this));
		if (ProgressPercentage > 0)
		{
			// This calls the base method, skipping the override, so the reset does not count as
			// the start notification.
			base.OnProgressChanged(new ProgressWithFlagsEventArgs(0, null));
		}
	}

	protected override void OnProgressChanged(ProgressWithFlagsEventArgs e)
	{
		if (!startNotified)
		{
			startNotified = true;
			OnStateTextChanged(new TaskEventArgs2(this));
		}
		base.OnProgressChanged(e);
	}

	public override string StateText
	{
		get
		{
			string result;
			// A non-empty saveStateText takes precedence over the step name.
			if (!string.IsNullOrEmpty(saveStateText))
			{
				result = base.StateText;
			}
			else
			{
				TaskState state = State;
				if (state == TaskState.Running || state == TaskState.Failed)
				{
					result = currentStep.ToString();
				}
				else
				{
					result = base.StateText;
				}
			}
			return result;
		}
	}
}
