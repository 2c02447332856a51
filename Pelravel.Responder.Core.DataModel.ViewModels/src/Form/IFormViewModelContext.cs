/*
 * Gathers the services one form's view models share, including UI, dialogs, navigation, logging,
 * culture, time, presence, theme, and the factories that build section and field view models. The
 * change tracker, magic mode and read-only configuration have setters, so each form can have its
 * own instance assigned after the context exists.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.ViewModels.ChangeTracking;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Config;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Core.DataModel.Services.Presence;
using Pelravel.Responder.Core.Preferences.ViewModels.LightDarkMode;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form
{
    public interface IFormViewModelContext
    {
        /// <summary>
        /// Gets the ui context.
        /// </summary> 
        IUiContext UiContext { get; }

        /// <summary>
        /// Gets the ui dispatch service.
        /// </summary>
        IUiDispatchService UiDispatchService { get; }

        /// <summary>
        /// Gets the dialog service.
        /// </summary>
        IDialogService DialogService { get; }

        /// <summary>
        /// Gets the collection view manager.
        /// </summary>
        ICollectionViewManager CollectionViewManager { get; }

        /// <summary>
        /// Gets the navigation service.
        /// </summary>
        INavigationService NavigationService { get; }

        /// <summary>
        /// Gets the toast notification service.
        /// </summary>
        IToastNotificationService ToastNotificationService { get; }

        /// <summary>
        /// Gets the logger factory.
        /// </summary>
        ILoggerFactory LoggerFactory { get; }

        /// <summary>
        /// Gets the section view model factory.
        /// </summary>
        ISectionViewModelFactory SectionViewModelFactory { get; }

        /// <summary>
        /// Gets the field view model factory.
        /// </summary>
        IFieldViewModelFactory FieldViewModelFactory { get; }

        /// <summary>
        /// Gets the culture service.
        /// </summary>
        ICultureService CultureService { get; }
        
        ITimeProvider TimeProvider { get; }

        IPresenceService PresenceService { get; }

        ILightDarkModeViewModel LightDarkMode{ get; }

        /// <summary>
        /// Field view models can report edits here. FieldChangeTrackerViewModel is one
        /// implementation, and it counts each field once.
        /// </summary>
        IFieldChangeTrackerViewModel FieldChangeTracker { get; set; }

        IMagicModeViewModel FormMagicMode { get; set; }

        /// <summary>
        /// Decides what a read-only rendering of the form shows and hides.
        /// </summary>
        IReadonlyFormConfig ReadOnlyFormConfig { get; set; }
    }
}
