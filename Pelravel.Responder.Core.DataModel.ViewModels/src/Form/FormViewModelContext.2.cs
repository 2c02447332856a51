/*
 * Carries the services and settings shared by every section and field view model of one form, and
 * the field factory hands this object to each view model it builds. The constructor arguments are
 * fixed for the context's lifetime. The read-only configuration, magic mode and change tracker can
 * be set afterwards. The dispatch, dialog, collection view, navigation and toast services are read
 * through the UI context on each access.
 */
using Pelravel.Responder.Core.DataModel.ViewModels.ChangeTracking;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Microsoft.Extensions.Logging;
using System;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Config;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form
{
  public class FormViewModelContext : ViewModelBase, IFormViewModelContext
  {
    public FormViewModelContext(IUiContext uiContext,
        ILoggerFactory loggerFactory,
        ISectionViewModelFactory sectionViewModelFactory,
        IFieldViewModelFactory fieldViewModelFactory,
        ICultureService cultureService,
        ITimeProvider timeProvider)
    {
      UiContext            = uiContext;
      LoggerFactory        = loggerFactory;
      SectionViewModelFactory = sectionViewModelFactory;
      FieldViewModelFactory = fieldViewModelFactory;
      CultureService       = cultureService;
      TimeProvider         = timeProvider;

      // Starts with the completed-form read-only configuration, which callers can replace through
      // the setter.
      ReadOnlyFormConfig = ReadonlyFormConfig.CompletedConfig();
    }

    public IUiContext UiContext { get; }
    public ILoggerFactory LoggerFactory { get; }
    public ISectionViewModelFactory SectionViewModelFactory { get; }
    public IFieldViewModelFactory FieldViewModelFactory { get; }
    public ICultureService CultureService { get; }
    public ITimeProvider TimeProvider { get; }
    /// <summary>
    /// The constructor does not set this property, so it stays null until a caller assigns it, and
    /// the same holds for FieldChangeTracker.
    /// </summary>
    public IMagicModeViewModel FormMagicMode { get; set; }
    public IReadonlyFormConfig ReadOnlyFormConfig { get; set; }
    public IFieldChangeTrackerViewModel FieldChangeTracker { get; set; }
    /// <summary>
    /// These forwarders hold no state of their own, and each read returns whatever the UI context
    /// exposes at that moment.
    /// </summary>
    public Infrastructure.ViewModels.Threading.IUiDispatchService UiDispatchService => UiContext.DispatchService;

    public Infrastructure.ViewModels.Navigation.IDialogService DialogService => UiContext.DialogService;

    public Infrastructure.ViewModels.Collections.ICollectionViewManager CollectionViewManager => UiContext.CollectionViewManager;

    public Infrastructure.ViewModels.Navigation.INavigationService NavigationService => UiContext.NavigationService;

    public Infrastructure.ViewModels.Notifications.IToastNotificationService ToastNotificationService => UiContext.ToastNotificationService;
  }
}
