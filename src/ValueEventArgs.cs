// The program's own event bus: the value that an event published on the bus carries.
using System;

public class ValueEventArgs<T> : EventArgs
{
    private readonly T value;

    public ValueEventArgs(T value)
    {
        this.value = value;
    }

    public T GetValue()
    {
        return value;
    }
}
