/*
 * String-keyed bag of navigation values. A missing key reads as null, and Get<T> casts the stored
 * value or returns default(T) when it is absent or null.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

public class NavigationParameters
{
    private static NavigationParameters s_empty;
    private readonly Dictionary<string, object> _items;

    public NavigationParameters()
    {
        _items = new Dictionary<string, object>();
    }

    /// <summary>
    /// Empty is created lazily and shared, so values set on it are seen by every later user of
    /// Empty.
    /// </summary>
    public static NavigationParameters Empty => s_empty ??= new NavigationParameters();

    public object this[string key]
    {
        get
        {
            if (!_items.ContainsKey(key))
                return null;
            return _items[key];
        }
        set => _items[key] = value;
    }

    public T Get<T>(string key)
    {
        object obj = this[key];
        if (obj != null)
            return (T) obj;
        return default(T);
    }
}
