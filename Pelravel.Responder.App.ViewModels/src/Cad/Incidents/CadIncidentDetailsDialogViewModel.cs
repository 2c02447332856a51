/*
 * Shows a modal view of incident details that arrive through navigation parameters, and reports
 * when that view closes. OnShown reads the details object from the parameters, stores it and
 * subscribes this dialog to it. Destroy ends that subscription and publishes a closed message
 * through the shared messenger. Destroy expects OnShown to have run first, so that Details is set.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents
{
  public class CadIncidentDetailsDialogViewModel : BaseDialogViewModel, IDestructible
  {
    public CadIncidentDetailsDialogViewModel(ILogger<CadIncidentDetailsDialogViewModel> logger,
                                             IUiContext                                 uiContext)
      : base(logger, uiContext)
    {
    }

    public override void OnShown(NavigationParameters p)
    {
      base.OnShown(p);

      // The key is nameof(Details), the literal "Details", so the opener must store the details
      // object under that exact name.
      var details = p.Get<CadIncidentDetailsViewModel>(nameof(Details));
      Details = details;
      details.Subscribe(this);
    }

    public CadIncidentDetailsViewModel Details
    {
      get => _details;
      private set => SetProperty(ref _details,
                                 value);
    }

    #region Implementation of IDestructible

    /// <summary>
    /// The dialog unsubscribes before announcing the close, so listeners to the message no longer
    /// see this dialog attached to the details.
    /// </summary>
    public void Destroy()
    {
      Details.UnSubscribe(this);
      _uiContext.Messenger.Publish(new IncidentDetailsDialogClosedMessage());
    }

    #endregion

    private CadIncidentDetailsViewModel _details;
  }

  /// <summary>
  /// The message carries no data; receivers learn only that a details dialog closed.
  /// </summary>
  public class IncidentDetailsDialogClosedMessage
  {
  }
}
