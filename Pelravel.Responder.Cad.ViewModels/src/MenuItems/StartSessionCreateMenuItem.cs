/*
 * Defines a create-menu entry that opens the book-on dialog to start a session. It is visible only
 * when the self-initiate feature is enabled and the current session is InService. Visibility is
 * recomputed whenever the session state or the feature set changes.
 */
using System;
using Pelravel.Responder.Cad.Services.Cad;
using Pelravel.Responder.Cad.Services.Services;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Cad.ViewModels.Properties;

namespace Pelravel.Responder.Cad.ViewModels.MenuItems;

public class StartSessionCreateMenuItem: CreateMenuItem
{
    private readonly ICadService _cadService;
    private readonly IFeatureService _featureService;

    public StartSessionCreateMenuItem(ILogger<StartSessionCreateMenuItem> logger, ICadService cadService, IFeatureService featureService, IUiContext uiContext)
        :base(logger, Resources.Cad_StartSession, -1, uiContext)
    {
        _cadService = cadService;
        _featureService = featureService;

        // The subscription is made on the session object that CurrentSession returns at
        // construction.
        _cadService.CurrentSession.CadStateChanged += CurrentSessionOnCadStateChanged;
        _featureService.FeaturesUpdated += FeaturesUpdated;
    }

    private void FeaturesUpdated(object sender, EventArgs e)
    {
        // The notification is raised on the thread that fired the event, without going through the
        // dispatcher.
        RaisePropertyChanged(nameof(IsVisible));
    }

    private void CurrentSessionOnCadStateChanged(object sender, CadState e)
    {
        RaisePropertyChanged(nameof(IsVisible));
    }

    public override bool IsVisible => _featureService.IsCadSelfInitiateEnabled() && _cadService.CurrentSession.CadState == CadState.InService;

    /// <summary>
    /// Shown with the style used for new-call-only entries.
    /// </summary>
    public override CreateMenuItemStyle Style => CreateMenuItemStyle.NewCallOnly;

    /// <summary>
    /// A null group places this entry in no create-menu group.
    /// </summary>
    public override CreateMenuItemGroup? Group => null;

    public override void Create()
    {
        // Unlike the incident entry, this does not re-check the visibility conditions before
        // opening the dialog.
        UiContext.ShowBookOnDialog();
    }

    public override void Destroy()
    {
        base.Destroy();
        // Both handlers are removed so that neither the session nor the feature service keeps
        // calling this item.
        _cadService.CurrentSession.CadStateChanged -= CurrentSessionOnCadStateChanged;
        _featureService.FeaturesUpdated -= FeaturesUpdated;
    }
}
