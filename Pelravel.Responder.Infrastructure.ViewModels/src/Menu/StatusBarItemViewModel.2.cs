/*
 * Abstract base for status bar items with a fixed index and position and an enabled flag. Changing
 * IsEnabled calls the OnIsEnabledChanged hook only when the value differs. Activate, Deactivate
 * and IsAvailable are overridable hooks, and Destroy calls Deactivate.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Menu
{
    public abstract class StatusBarItemViewModel : LoggingBaseViewModel, IDestructible
    {
        private bool _isEnabled;

        protected StatusBarItemViewModel(int index, StatusBarPosition position, ILogger logger, bool isEnabled = true) : base(logger)
        {
            Index = index;
            Position = position;
            // Written to the field, so OnIsEnabledChanged does not run during construction.
            _isEnabled = isEnabled;
        }

        public int Index { get; }

        public StatusBarPosition Position { get; }

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (SetProperty(ref _isEnabled, value))
                {
                    OnIsEnabledChanged();
                }
            }
        }

        public virtual void Activate()
        {
        }

        public virtual void Deactivate()
        {
        }

        public virtual bool IsAvailable()
        {
            return true;
        }

        protected virtual void OnIsEnabledChanged()
        {
        }

        public virtual void Destroy()
        {
            Deactivate();
        }
    }
}
