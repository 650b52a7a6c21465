public delegate void StepChangedHandler<T, U>(T sender, TaskEventArgs<T, U> e);
