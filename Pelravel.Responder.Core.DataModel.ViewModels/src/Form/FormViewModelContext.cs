/*
 * Holds the services and settings shared by the form, section and field view models. Each editor
 * reaches culture, time, presence, logging, both factories and the UI services through this one
 * object, which is passed down the view model tree. Services supplied to the constructor stay
 * fixed for the object's lifetime, while a few settings can be replaced later. The dialog,
 * dispatch, navigation, notification and collection services are read through from the UI context.
 */
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Presence;
using Pelravel.Responder.Core.DataModel.ViewModels.ChangeTracking;
using Pelravel.Responder.Core.Preferences.ViewModels.LightDarkMode;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.ViewModels;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form;

public class FormViewModelContext : BaseViewModel, IFormViewModelContext
{
    public FormViewModelContext(
        IUiContext uiContext,
        ILoggerFactory loggerFactory,
        ISectionViewModelFactory sectionViewModelFactory,
        IFieldViewModelFactory fieldViewModelFactory,
        ICultureService cultureService,
        ITimeProvider timeProvider,
        IPresenceService presenceService,
        ILightDarkModeViewModel lightDarkMode)
    {
        UiContext = uiContext;
        LoggerFactory = loggerFactory;
        SectionViewModelFactory = sectionViewModelFactory;
        FieldViewModelFactory = fieldViewModelFactory;
        CultureService = cultureService;
        TimeProvider = timeProvider;
        PresenceService = presenceService;
        LightDarkMode = lightDarkMode;
        // Starts from the completed-form read-only config; callers may replace it through the
        // setter.
        ReadOnlyFormConfig = ReadonlyFormConfig.CompletedConfig();
    }

    public IUiContext UiContext { get; }
    public ILoggerFactory LoggerFactory { get; }
    public ISectionViewModelFactory SectionViewModelFactory { get; }
    public IFieldViewModelFactory FieldViewModelFactory { get; }
    public ICultureService CultureService { get; }
    public ITimeProvider TimeProvider { get; }
    public IPresenceService PresenceService { get; }


    /// <summary>
    /// Unlike the services above, this one is settable, so the light or dark mode model can be
    /// swapped after construction.
    /// </summary>
    public ILightDarkModeViewModel LightDarkMode { get; set; }

    /// <summary>
    /// The constructor does not set this, so it stays null until assigned.
    /// </summary>
    public IMagicModeViewModel FormMagicMode { get; set; }

    public IReadonlyFormConfig ReadOnlyFormConfig { get; set; }

    /// <summary>
    /// The constructor does not set this either, so it is null until assigned.
    /// </summary>
    public IFieldChangeTrackerViewModel FieldChangeTracker { get; set; }

    /// <summary>
    /// These forward to UiContext on every read. They therefore match whatever UiContext exposes at
    /// that moment, rather than copies taken at construction.
    /// </summary>
    public IUiDispatchService UiDispatchService => UiContext.DispatchService;
    public IDialogService DialogService => UiContext.DialogService;
    public ICollectionViewManager CollectionViewManager => UiContext.CollectionViewManager;
    public INavigationService NavigationService => UiContext.NavigationService;
    public IToastNotificationService ToastNotificationService => UiContext.ToastNotificationService;
}
