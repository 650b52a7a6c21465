/*
 * Handlers subscribe by event name, and their payload type T must match the type given to Publish.
 */
using System;

public interface IEventBus {
    void Subscribe<T>(string eventName, EventHandler<ValueEventArgs<T>> handler);
    void Unsubscribe<T>(string eventName, EventHandler<ValueEventArgs<T>> handler);
    void Publish<T>(string eventName, T currentStep);
}
