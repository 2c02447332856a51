/*
 * Base for status bar entries, carrying a fixed index and position plus an enabled flag.
 * Subclasses hook in through empty virtual methods: Activate and Deactivate, IsAvailable returning
 * true, and OnIsEnabledChanged, which runs only when IsEnabled actually changes. Destroy just
 * calls Deactivate.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Menu;

public abstract class StatusBarItemViewModel : BaseLoggingViewModel, IDestructible
{
    private bool _isEnabled;

    protected StatusBarItemViewModel(int index, StatusBarPosition position, ILogger<StatusBarItemViewModel> logger, IUiContext uiContext, bool isEnabled = true) : base(logger, uiContext)
    {
        Index = index;
        Position = position;
        // Assigned to the field directly, so the initial value never calls OnIsEnabledChanged.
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
