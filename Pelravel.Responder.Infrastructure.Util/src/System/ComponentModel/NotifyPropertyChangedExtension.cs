/*
 * Helpers for INotifyPropertyChanged implementers. SetProperty writes a new value into the
 * caller's backing field and, only when the value differs, raises PropertyChanged through a
 * handler the caller passes in. The handler is passed in because an event can only be invoked
 * inside its declaring class.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace System.ComponentModel;

/// <summary>
/// Extension for the INotifyPropertyChanged interface.
/// </summary>
[System.Diagnostics.DebuggerStepThrough]
public static class NotifyPropertyChangedExtension
{
    /// <summary>
    /// Sets the property value.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="sender"></param>
    /// <param name="storage"></param>
    /// <param name="value"></param>
    /// <param name="eventHandler"></param>
    /// <param name="propertyName"></param>
    /// <returns></returns>
    public static bool SetProperty<T>(this INotifyPropertyChanged sender, ref T storage, T value,  PropertyChangedEventHandler eventHandler, [CallerMemberName] string propertyName = null)
    {
        // EqualityComparer<T>.Default decides equality, so equal values, including two nulls,
        // return false and raise nothing.
        if (EqualityComparer<T>.Default.Equals(storage, value))
        {
            return false;
        }

        // The field is written before the event fires, so handlers read the new value.
        storage = value;
        sender.RaisePropertyChanged(eventHandler, propertyName);

        return true;
    }

    /// <summary>
    /// Raise the property changed event with the current property name.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="propertyName"></param>
    public static void RaisePropertyChanged(this INotifyPropertyChanged sender, PropertyChangedEventHandler eventHandler, [CallerMemberName] string propertyName = null)
    {
        // With no subscribers the handler is null and nothing is raised.
        if (eventHandler != null)
        {
            eventHandler(sender, new PropertyChangedEventArgs(propertyName));
        }
    }

    private static bool IsValidPropertyName(this INotifyPropertyChanged sender, string propertyName)
    {
        return TypeDescriptor.GetProperties(sender)[propertyName] != null;
    }
}
