namespace Pelravel.Responder.Infrastructure.System.Culture
{
    using global::System;
    using Util.Text;

    /// <summary>
    /// Encapsulates a resource source that returns a value for the current locale name.
    /// </summary>
    /// <seealso cref="IDynamicLabel" />
    public class LocaleAwareResource : IDynamicLabel, IDisposable
    {
        /// <summary>
        /// The service used for getting the current culture.
        /// </summary>
        private readonly ICultureService _cultureService;

        /// <summary>
        /// The source for retrieving the resource value.
        /// </summary>
        private readonly Func<string> _resourceSource;

        /// <summary>
        /// Initializes a new instance of the <see cref="LocaleAwareResource" /> class.
        /// </summary>
        /// <param name="cultureService">The culture service.</param>
        /// <param name="resourceSource">The source for retrieving the resource value.</param>
        public LocaleAwareResource(ICultureService cultureService, Func<string> resourceSource)
        {
            _cultureService = cultureService;
            _resourceSource = resourceSource;

            _cultureService.CultureChanged += OnCultureChanged;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value => _resourceSource.Invoke();

        /// <summary>
        /// Occurs when the label value has changed.
        /// </summary>
        public event EventHandler ValueChanged;

        protected bool Equals(LocaleAwareResource other)
        {
            return Equals(_resourceSource, other._resourceSource);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((LocaleAwareResource)obj);
        }

        public override int GetHashCode()
        {
            return _resourceSource?.GetHashCode() ?? 0;
        }

        private void OnCultureChanged(object sender, EventArgs e)
        {
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            _cultureService.CultureChanged -= OnCultureChanged;
        }
    }
}
