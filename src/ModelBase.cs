// The program's own models: a model tells its property changes and publishes its events on a bus
// of its own, to which its presenters subscribe.
using System;
using System.ComponentModel;
using System.Reflection;

public abstract class ModelBase : INotifyPropertyChanged, IEventBus
{
    private readonly TypedEventHub eventHub;

    protected ModelBase()
    {
        eventHub = new TypedEventHub(this);
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected void NotifyPropertyChanged(string propertyName)
    {
        PropertyChangedEventHandler handler = PropertyChanged;
        if (handler != null)
        {
            handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// The value of the model's public property of that name, or null when there is none.
    /// </summary>
    public object method_1(string propertyName)
    {
        PropertyInfo property = GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
        if (property == null || !property.CanRead || property.GetIndexParameters().Length > 0)
        {
            return null;
        }
        return property.GetValue(this, null);
    }

    public void Subscribe<T>(string eventName, EventHandler<ValueEventArgs<T>> handler)
    {
        eventHub.Subscribe<T>(eventName, handler);
    }

    public void Unsubscribe<T>(string eventName, EventHandler<ValueEventArgs<T>> handler)
    {
        eventHub.Unsubscribe<T>(eventName, handler);
    }

    public void Publish<T>(string eventName, T value)
    {
        eventHub.Raise<T>(eventName, value);
    }
}
