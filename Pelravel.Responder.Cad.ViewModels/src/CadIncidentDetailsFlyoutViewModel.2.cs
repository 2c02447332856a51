/*
 * Backs an incident entry whose details open in a tab detail panel. Initialize must run first: it
 * stores the incident wrapper and passes the underlying incident to the injected details object.
 * The commands only publish open or close messages that carry this instance. OnDetailsOpened and
 * OnDetailsClosed toggle the incident's selection and the subscription to Details in matching
 * pairs. Destroy sends a close request and does nothing else.
 */
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.ViewModels.Monitor;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Cad.ViewModels
{
  public class CadIncidentDetailsFlyoutViewModel : ViewModelBase, IParameterizedViewModel<CadIncidentViewModel>, ITabDetail, IDestructible
  {
    private readonly IUiContext               _uiContext;
    private ActionCommand      _showDetailsCommand;
    private ActionCommand      _closeDetailsCommand;
    private ICadIncident                        _incident;

    public CadIncidentDetailsFlyoutViewModel(IUiContext                  uiContext,
                                             CadIncidentDetailsViewModel details)
    {
      _uiContext = uiContext;

      Details = details;
    }

    public CadIncidentViewModel CadIncidentViewModel { get; private set; }

    public CadIncidentDetailsViewModel                 Details { get; }

    /// <summary>
    /// Each command is built on first access and the same instance is returned afterwards.
    /// </summary>
    public ActionCommand ShowDetailsCommand =>
      _showDetailsCommand ?? (_showDetailsCommand = new ActionCommand(ShowDetails));

    public ActionCommand CloseDetailsCommand =>
      _closeDetailsCommand ?? (_closeDetailsCommand = new ActionCommand(CloseDetails));

    #region Implementation of IParameterizedViewModel<CadIncidentViewModel>

    /// <summary>
    /// The wrapper is kept so the incident's selection can be toggled later. Details is given the
    /// wrapped incident model, not the wrapper.
    /// </summary>
    public void Initialize(CadIncidentViewModel incident)
    {
      CadIncidentViewModel = incident;
      _incident = incident.Incident;
      Details.Initialize(_incident);
    }

    #endregion

    #region Methods
    public void ShowDetails()
    {
      // The message carries this instance, so whoever handles it can tell which detail to open.
      // Nothing is selected or subscribed here.
      _uiContext.Messenger.Publish(OpenTabDetailMessage.OpenTab(this));
    }
    
    public void CloseDetails()
    {
      _uiContext.Messenger.Publish(CloseTabDetailMessage.CloseTab(this));
    }
    #endregion

    #region Implementation of ITabDetail

    public void OnDetailsOpened()
    {
      // CadIncidentViewModel stays null until Initialize runs; in that case selection is skipped.
      if (CadIncidentViewModel != null)
      {
        CadIncidentViewModel.IsSelected = true;
      }

      Details?.Subscribe(this);
    }

    public void OnDetailsClosed()
    {
      if (CadIncidentViewModel != null)
      {
        CadIncidentViewModel.IsSelected = false;
      }

      Details?.UnSubscribe(this);
    }

    #endregion

    #region Implementation of IDestructible

    /// <summary>
    /// The subscription to Details ends only in OnDetailsClosed, not in this method.
    /// </summary>
    public void Destroy()
    {
      CloseDetails();
    }

    #endregion
  }
}
