/*
 * Routes typed values to handlers by a string name, so events can be raised without declaring one
 * per value. Channels are keyed first by the value's Type and then by name, so one name used with
 * two types gives two separate channels. Subscribe creates channels on demand, while Unsubscribe
 * and Raise do nothing for a channel never subscribed to; every event carries the constructor's
 * owner as sender.
 */
using System;
using System.Collections.Generic;

public class TypedEventHub
{
    /// <summary>
    /// Holds the handlers for one type and name so they can be stored as plain objects in the map.
    /// </summary>
    private class EventChannel<T>
    {
        private event System.EventHandler<ValueEventArgs<T>> Fired;

        public void Fire(object sender, T value)
        {
            // An event whose last handler was removed is null again, so this check keeps raising
            // on an emptied channel from throwing.
            if (Fired != null)
            {
                Fired.Invoke(sender, new ValueEventArgs<T>(value));
            }
        }

        public void Add(System.EventHandler<ValueEventArgs<T>> handler)
        {
            Fired += handler;
        }

        public void Remove(System.EventHandler<ValueEventArgs<T>> handler)
        {
            Fired -= handler;
        }
    }

    private Dictionary<Type, Dictionary<string, object>> objectMap;

    private object owner;

    public TypedEventHub(object owner)
    {
        objectMap = new Dictionary<Type, Dictionary<string, object>>();
        this.owner = owner;
    }

    public void Subscribe<T>(string name, EventHandler<ValueEventArgs<T>> handler)
    {
        Type type = typeof(T);
        if (!objectMap.ContainsKey(type))
        {
            objectMap.Add(type, new Dictionary<string, object>());
        }
        Dictionary<string, object> channels = objectMap[type];
        if (!channels.ContainsKey(name))
        {
            channels.Add(name, new TypedEventHub.EventChannel<T>());
        }
        // The cast holds because each channel in a type's dictionary was created with that same T.
        TypedEventHub.EventChannel<T> channel = (channels[name] as TypedEventHub.EventChannel<T>);
        channel.Add(handler);
    }

    public void Unsubscribe<T>(string name, EventHandler<ValueEventArgs<T>> handler)
    {
        Type type = typeof(T);
        if (!objectMap.ContainsKey(type))
        {
            return;
        }
        Dictionary<string, object> channels = objectMap[type];
        if (!channels.ContainsKey(name))
        {
            return;
        }
        TypedEventHub.EventChannel<T> channel = (channels[name] as TypedEventHub.EventChannel<T>);
        channel.Remove(handler);
    }

    public void Raise<T>(string name, T value)
    {
        Type type = typeof(T);
        if (!objectMap.ContainsKey(type))
        {
            return;
        }
        Dictionary<string, object> channels = objectMap[type];
        if (!channels.ContainsKey(name))
        {
            return;
        }
        TypedEventHub.EventChannel<T> channel = channels[name] as TypedEventHub.EventChannel<T>;
        channel.Fire(owner, value);
    }
}
