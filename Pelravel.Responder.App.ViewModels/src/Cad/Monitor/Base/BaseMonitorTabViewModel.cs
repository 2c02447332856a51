/*
 * Holds the state shared by all monitor tabs. Subclasses supply the title, icon and automation id.
 * The map and navigation contexts are stored by Initialize, and the selection and display-type
 * properties each call an overridable hook, but only when their value actually changes.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;

namespace Pelravel.Responder.App.ViewModels.Cad.Monitor.Base
{
    public abstract class BaseMonitorTabViewModel : BaseLoggingViewModel, IParameterizedViewModel<IMapContext, INavigationContext>, IDestructible
    {
        private bool _isSelected;

        private MonitorDisplayType _displayType;

        protected BaseMonitorTabViewModel(ILogger<BaseMonitorTabViewModel> logger, IUiContext uiContext) : base(logger, uiContext) { }

        public IMapContext MapContext { get; private set; }

        public INavigationContext NavigationContext { get; private set; }

        public abstract string AutomationId { get; }

        public abstract string Title { get; }

        public abstract string Icon { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // The hook runs only when SetProperty reports a change, so assigning the current
                // value again does not clear the map selection.
                if (SetProperty(ref _isSelected, value))
                {
                    OnIsSelectedChanged();
                }
            }
        }

        public MonitorDisplayType DisplayType
        {
            get => _displayType;
            set
            {
                if (SetProperty(ref _displayType, value))
                {
                    OnDisplayTypeChanged();
                }
            }
        }

        /// <summary>
        /// Must run before IsSelected changes, because OnIsSelectedChanged dereferences MapContext.
        /// </summary>
        public virtual void Initialize(IMapContext mapContext, INavigationContext navigationContext)
        {
            MapContext = mapContext;
            NavigationContext = navigationContext;
        }

        protected virtual void OnIsSelectedChanged()
        {
            // Runs on both selecting and deselecting a tab, so graphics selected under one tab
            // never stay highlighted after switching.
            MapContext.Controller.GraphicsLayerController.ClearSelected();
        }

        /// <summary>
        /// An empty hook that subclasses override to react to a display-type change.
        /// </summary>
        protected virtual void OnDisplayTypeChanged() { }

        /// <summary>
        /// Does nothing here; subclasses override it to release their subscriptions.
        /// </summary>
        public virtual void Destroy() { }
    }
}
