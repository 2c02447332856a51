using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.ViewModels.ChangeTracking;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Config;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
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
        IUiContext UiContext { get; }
        
        IUiDispatchService UiDispatchService { get; }
        
        IDialogService DialogService { get; }
        
        ICollectionViewManager CollectionViewManager { get; }
        
        INavigationService NavigationService { get; }
        
        IToastNotificationService ToastNotificationService { get; }
        
        ILoggerFactory LoggerFactory { get; }
        
        ISectionViewModelFactory SectionViewModelFactory { get; }
        
        IFieldViewModelFactory FieldViewModelFactory { get; }
        
        ICultureService CultureService { get; }
        
        ITimeProvider TimeProvider { get; }
        
        IFieldChangeTrackerViewModel FieldChangeTracker { get; set; }
        
        IMagicModeViewModel FormMagicMode { get; set; }
        
        IReadonlyFormConfig ReadOnlyFormConfig { get; set; }
    }
}
