/*
 * Drives the incident-details flyout: Initialize hands the chosen incident view model's incident
 * to the details view model, opening and closing the flyout subscribe and unsubscribe the details
 * to this flyout, and closing unselects the incident.
 */
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.ViewModels.Monitor;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Cad.ViewModels;

public class CadIncidentDetailsFlyoutViewModel : ViewModelBase, IParameterizedViewModel<CadIncidentViewModel>, ITabDetail, IDestructible
{
    private readonly IUiContext _uiContext;

    private ActionCommand _closeDetailsCommand;

    private ICadIncident _incident;

    public CadIncidentDetailsFlyoutViewModel(IUiContext uiContext, CadIncidentDetailsViewModel details)
    {
        _uiContext = uiContext;

        Details = details;
    }

    public CadIncidentViewModel CadIncidentViewModel { get; private set; }

    public CadIncidentDetailsViewModel Details { get; }

    public ActionCommand CloseDetailsCommand =>
        _closeDetailsCommand ?? (_closeDetailsCommand = new ActionCommand(CloseDetails));

    /// <summary>
    /// Dereferences incident directly, so it must not be null.
    /// </summary>
    public void Initialize(CadIncidentViewModel incident)
    {
        CadIncidentViewModel = incident;

        _incident = incident.Incident;

        Details.Initialize(_incident);
    }

    public void CloseDetails()
    {
        CadIncidentViewModel?.UnSelect();
    }

    public void OnDetailsOpened()
    {
        // Paired with OnDetailsClosed, so the details hold this flyout as subscriber only while it
        // is open.
        Details?.Subscribe(this);
    }

    public void OnDetailsClosed()
    {
        Details?.UnSubscribe(this);
    }

    /// <summary>
    /// Destroying closes the flyout the same way the close command does, by unselecting the
    /// incident.
    /// </summary>
    public void Destroy()
    {
        CloseDetails();
    }
}
