using System;
using System.Collections.Generic;

/// <summary>
/// Passes messages between scripts that hold no reference to each other. Listeners are keyed by
/// Message and hear broadcasts of the same argument types; receivers are keyed by ReceiveMessage
/// and answer a value.
/// </summary>
public static class Messenger
{
    static Dictionary<Message, Delegate> listeners = new Dictionary<Message, Delegate>();
    static Dictionary<ReceiveMessage, Delegate> receivers = new Dictionary<ReceiveMessage, Delegate>();

    static void Add(Message msg, Delegate listener)
    {
        Delegate current;
        listeners.TryGetValue(msg, out current);
        listeners[msg] = Delegate.Combine(current, listener);
    }

    /// <summary>
    /// Removing a listener that is not there does nothing, since Cleanup may have cleared it first.
    /// </summary>
    static void Remove(Message msg, Delegate listener)
    {
        Delegate current;
        if (listeners.TryGetValue(msg, out current))
        {
            current = Delegate.Remove(current, listener);
            if (current == null)
            {
                listeners.Remove(msg);
            }
            else
            {
                listeners[msg] = current;
            }
        }
    }

    /// <summary>
    /// The listeners or receiver of this message with this delegate type; null when nobody listens.
    /// </summary>
    static T Get<K, T>(Dictionary<K, Delegate> table, K msg) where T : class
    {
        Delegate current;
        table.TryGetValue(msg, out current);
        return current as T;
    }

    public static void AddListener(Message msg, Callback listener)
    {
        Add(msg, listener);
    }

    public static void AddListener<T>(Message msg, Callback<T> listener)
    {
        Add(msg, listener);
    }

    public static void AddListener<T, U>(Message msg, Callback<T, U> listener)
    {
        Add(msg, listener);
    }

    public static void RemoveListener(Message msg, Callback listener)
    {
        Remove(msg, listener);
    }

    public static void RemoveListener<T>(Message msg, Callback<T> listener)
    {
        Remove(msg, listener);
    }

    public static void RemoveListener<T, U>(Message msg, Callback<T, U> listener)
    {
        Remove(msg, listener);
    }

    // A broadcast with nobody listening does nothing.
    public static void Broadcast(Message msg)
    {
        Callback callback = Get<Message, Callback>(listeners, msg);
        if (callback != null)
        {
            callback();
        }
    }

    public static void Broadcast<T>(Message msg, T arg1)
    {
        Callback<T> callback = Get<Message, Callback<T>>(listeners, msg);
        if (callback != null)
        {
            callback(arg1);
        }
    }

    public static void Broadcast<T, U>(Message msg, T arg1, U arg2)
    {
        Callback<T, U> callback = Get<Message, Callback<T, U>>(listeners, msg);
        if (callback != null)
        {
            callback(arg1, arg2);
        }
    }

    /// <summary>
    /// A later receiver for the same message takes over from the earlier one.
    /// </summary>
    public static void AddReceiverListener<R>(ReceiveMessage msg, CallbackReceiver<R> receiver)
    {
        receivers[msg] = receiver;
    }

    public static void AddReceiverListener<R, T>(ReceiveMessage msg, CallbackReceiver<R, T> receiver)
    {
        receivers[msg] = receiver;
    }

    /// <summary>
    /// Returns the receiver's answer, or the default value when nobody answers.
    /// </summary>
    public static R BroadcastReceiver<R>(ReceiveMessage msg)
    {
        CallbackReceiver<R> receiver = Get<ReceiveMessage, CallbackReceiver<R>>(receivers, msg);
        if (receiver != null)
        {
            return receiver();
        }
        return default(R);
    }

    public static R BroadcastReceiver<R, T>(ReceiveMessage msg, T arg1)
    {
        CallbackReceiver<R, T> receiver = Get<ReceiveMessage, CallbackReceiver<R, T>>(receivers, msg);
        if (receiver != null)
        {
            return receiver(arg1);
        }
        return default(R);
    }

    /// <summary>
    /// Forgets every listener and receiver. MessengerCleaner calls it when its scene unloads.
    /// </summary>
    public static void Cleanup()
    {
        listeners.Clear();
        receivers.Clear();
    }
}
