/*
 * Event arguments holding a property's old and new values of type T, fixed at construction and
 * exposed read-only.
 */
using System;

namespace SimpleFramework.Controls;

public class SimplePropertyChangedEventArgs<T> : EventArgs
{
    private T _oldValue;
    private T _newValue;

    public SimplePropertyChangedEventArgs(T oldValue, T newValue)
    {
        this._oldValue = oldValue;
        this._newValue = newValue;
    }

    public T OldValue => _oldValue;

    public T NewValue => _newValue;
}
