/*
 * Base for BOLO field view models. The id and label come from subclasses, and the field is visible
 * by default.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Bolo.Fields;

public abstract class BaseBoloFieldViewModel : BaseLoggingViewModel, IDestructible
{
    public abstract string? Id { get; }
    public abstract string? Label { get; }

    protected BaseBoloFieldViewModel(ILogger<BaseBoloFieldViewModel> logger, IUiContext uiContext) : base(logger, uiContext)
    {
    }

    public virtual bool IsVisible => true;

    /// <summary>
    /// Notifies only Label and IsVisible; subclasses refresh their own values before calling this.
    /// </summary>
    public virtual void Refresh()
    {
        RaisePropertyChanged(nameof(Label));
        RaisePropertyChanged(nameof(IsVisible));
    }

    public virtual void Destroy()
    {
    }
}
