/*
 * Holds a value that depends on the current culture, looked up by culture name in a map, with a
 * default as fallback. When CultureChanged fires and ValueChanged has subscribers, it looks up the
 * new value at once and notifies them. Otherwise it only marks the value stale, and the getter
 * looks it up on the next read. Subclasses decide through IsEqual what counts as a change.
 */
namespace Pelravel.Responder.Infrastructure.System.Culture;

public abstract class BaseLocalisedData<TData> : IDisposable
{
    private readonly TData _defaultValue;
    private readonly IDictionary<string, TData> _cultureMap;
    private readonly ICultureService _cultureService;
    private readonly object _lock = new object();


    private TData _value;
    private bool _isValueStale;

    public BaseLocalisedData(TData defaultValue, IDictionary<string, TData> cultureMap, ICultureService cultureService)
    {
        _defaultValue = defaultValue;
        _cultureMap = cultureMap;
        _cultureService = cultureService;

        // The Value should get recalculated, but only if it is used.
        _isValueStale = true;
        _cultureService.CultureChanged += OnCultureChanged;
    }

    protected abstract bool IsEqual(TData oldData, TData newData);

    public TData Value
    {
        get
        {
            lock (_lock)
            {
                if (_isValueStale)
                {
                    _value = GetCurrentLabel();
                }
                return _value;
            }
        }
        private set
        {
            bool valueChanged = false;
            lock (_lock)
            {
                if (!IsEqual(_value, value))
                {
                    valueChanged = true;
                    _value = value;
                }
                _isValueStale = false;
            }

            // The event is raised after the lock is released, so handlers run without holding it,
            // and only when IsEqual reported a difference.
            if (valueChanged)
            {
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
    
    private void OnCultureChanged(object? sender, EventArgs e)
    {
        //If no event is registered, we can set the value lazily.
        if (ValueChanged is null)
        {
            _isValueStale = true;
            return;
        }

        Value = GetCurrentLabel();
    }
    
    public event EventHandler? ValueChanged;

    private TData GetCurrentLabel()
    {
        // Falls back to the default when the map is null, no culture name is set, or the name has
        // no entry: a map holding only "de" under culture "fr" yields the default.
        if (_cultureMap is not null && _cultureService.GetCurrentCultureName() is not null)
        {
            if (_cultureMap.TryGetValue(_cultureService.GetCurrentCultureName()!, out TData? value))
            {
                return value;
            }
        }
        return _defaultValue;
    }

    public void Dispose()
    {
        _cultureService.CultureChanged -= OnCultureChanged;
        // Clear empties the very dictionary instance given to the constructor, not a copy.
        _cultureMap?.Clear();
    }
}
