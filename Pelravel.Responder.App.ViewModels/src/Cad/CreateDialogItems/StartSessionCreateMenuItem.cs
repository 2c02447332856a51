/*
 * Adds an ungrouped create-menu entry in the default style that opens the book-on dialog. The entry is shown only
 * while the self-initiate feature is enabled and the current dispatch session is booked off.
 * Visibility is worked out on every read instead of being stored, so the two event handlers only
 * raise a change notification for IsVisible whenever the session state or the feature set changes.
 * The handlers are attached in the constructor and stay attached until Destroy runs.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Cad;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using System;

namespace Pelravel.Responder.App.ViewModels.Cad.CreateDialogItems
{
    public class StartSessionCreateMenuItem : CreateMenuItem
    {
        private readonly ICadService _cadService;
        private readonly IFeatureService _featureService;


        /// <summary>
        /// Both subscriptions start in the constructor, so the item reacts to changes from the
        /// moment it exists; the -1 goes to the base constructor unchanged.
        /// </summary>
        public StartSessionCreateMenuItem(
            ILogger<StartSessionCreateMenuItem> logger, 
            ICadService cadService,
            IFeatureService featureService,
            IUiContext uiContext) : base(logger, Resources.Cad_StartSession, -1, uiContext)
        {
            this._cadService = cadService;
            this._featureService = featureService;
            _cadService.CurrentSession.CadStateChanged += CurrentSessionOnCadStateChanged;
            _featureService.FeaturesUpdated += FeaturesUpdated;
        }

        /// <summary>
        /// Neither handler caches anything; the getter re-reads both services, so a notification is
        /// all that is needed to bring the view up to date.
        /// </summary>
        private void FeaturesUpdated(object? sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(IsVisible));
        }

        private void CurrentSessionOnCadStateChanged(object? sender, CadState e)
        {
            RaisePropertyChanged(nameof(IsVisible));
        }

        public override bool IsVisible
        {
            get
            {
                // Both conditions must hold: with the feature enabled but the session in any state
                // other than BookedOff, the item stays hidden.
                return _featureService.IsCadSelfInitiateEnabled() && _cadService.CurrentSession.CadState == CadState.BookedOff;
            }
        }

        public override CreateMenuItemStyle Style
        {
            get
            {
                return CreateMenuItemStyle.Default;
            }
        }

        public override CreateMenuItemGroup? Group
        {
            get
            {
                // Null leaves the item outside every group.
                return null;
            }
        }

        public override void Create()
        {
            UiContext.ShowBookOnDialog();
        }

        public override void Destroy()
        {
            // Detaches the same two handlers attached in the constructor; without this the
            // services keep a reference to the item and keep raising its notifications.
            base.Destroy();
            _cadService.CurrentSession.CadStateChanged -= CurrentSessionOnCadStateChanged;
            _featureService.FeaturesUpdated -= FeaturesUpdated;
        }
    }
}
