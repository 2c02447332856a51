namespace Pelravel.Responder.Infrastructure.System.Culture
{
    using global::System;
    using global::System.Collections.Generic;

    /// <summary>
    /// A base class that takes a generic data value and returns the appropriate value for the current culture.
    /// </summary>
    /// <typeparam name="TData">The type of the data to be returned.</typeparam>
    public abstract class BaseLocalisedData<TData> : IDisposable
    {
        /// <summary>
        /// The value to be returned in the event that there is no translation for the current culture.
        /// </summary>
        private readonly TData _defaultValue;

        /// <summary>
        /// A dictionary of culture name to value to be returned.
        /// </summary>
        private readonly IDictionary<string, TData> _cultureMap;

        private readonly ICultureService _cultureService;

        private TData _value;
        private bool _isValueStale;

        private readonly object _lock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseLocalisedData{TData}"/> class.
        /// </summary>
        /// <param name="defaultValue">The default value to be returned if no translation is found.</param>
        /// <param name="cultureMap">A dictionary mapping culture names to their respective values.</param>
        /// <param name="cultureService">The culture service to get the current culture.</param>
        public BaseLocalisedData(TData defaultValue, IDictionary<string, TData> cultureMap, ICultureService cultureService)
        {
            _defaultValue = defaultValue;
            _cultureMap = cultureMap;
            _cultureService = cultureService;
            _isValueStale = true;

            _cultureService.CultureChanged += OnCultureChanged;
        }

        /// <summary>
        /// Occurs when the value changes.
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Gets the value for the current culture.
        /// </summary>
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
                var changed = false;
                lock (_lock)
                {
                    if (!IsEqual(_value, value))
                    {
                        changed = true;
                        _value = value;
                    }

                    _isValueStale = false;
                }

                if (changed)
                {
                    ValueChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        protected abstract bool IsEqual(TData oldData, TData newData);

        /// <summary>
        /// Called when the culture changes.
        /// </summary>
        private void OnCultureChanged(object sender, EventArgs e)
        {
            // There is no need to re-calculate an up-to-date cached value if there are no subscribers to be
            // notified of the value changing.
            if (ValueChanged == null)
            {
                _isValueStale = true;
                return;
            }

            Value = GetCurrentLabel();
        }

        /// <summary>
        /// Gets the value for the current culture.
        /// </summary>
        /// <returns>The value for the current culture, or the default value if no translation is found.</returns>
        private TData GetCurrentLabel()
        {
            if (_cultureMap != null
                && _cultureService.GetCurrentCultureName() != null
                && _cultureMap.TryGetValue(_cultureService.GetCurrentCultureName(), out var value))
            {
                return value;
            }

            return _defaultValue;
        }

        public void Dispose()
        {
            _cultureService.CultureChanged -= OnCultureChanged;
            _cultureMap?.Clear();
        }
    }
}
