/*
 * Create button that gathers the create entries of every provider, wraps each in a dialog-backed
 * item and watches their visibility and enabled state. Its command can run when the button is
 * enabled and at least one wrapped entry is visible and enabled. Running it creates directly when
 * exactly one entry qualifies and otherwise opens the create dialog with all wrapped entries. A
 * keyboard shortcut registered in the constructor runs the same command, and Destroy unregisters
 * it, detaches from the wrapped entries and destroys them.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.App.ViewModels.Main;
using Pelravel.Responder.App.ViewModels.Properties;

namespace Pelravel.Responder.App.ViewModels.MenuItems
{
    public class MainNavigationCreateMenuItem : MenuItemViewModel
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly IUiContext _uiContext;
        private readonly IEnumerable<ICreateMenuItemProvider> _createMenuItemProviders;
        private readonly IFeatureShortcutService _featureShortcutService;
        private IEnumerable<CreateMenuItem> _createMenuItems;

        public MainNavigationCreateMenuItem(ILoggerFactory loggerFactory, IUiContext uiContext,
            IEnumerable<ICreateMenuItemProvider> createMenuItemProviders,
            IFeatureShortcutService featureShortcutService)
            : base(loggerFactory.CreateLogger<MainNavigationCreateMenuItem>(), Resources.App_CreateTooltip,
                null, "IconAdd")
        {
            _loggerFactory = loggerFactory;
            _uiContext = uiContext;
            _createMenuItemProviders = createMenuItemProviders;
            _featureShortcutService = featureShortcutService;

            // The lambda reads Command when the shortcut fires, so registering it before Command
            // is assigned still reaches the command set just below.
            _featureShortcutService.RegisterShortcutAction(Shortcut.CreateMenuItem,
                _ => { Command.TryExecute(); });
            Command = new ActionCommand(Create, CanCreate);
            // This must follow the Command assignment because it raises CanExecuteChanged on
            // Command, and CanCreate reads _createMenuItems, which stays null until this runs.
            RefreshCreateMenuItems();
        }

        /// <summary>
        /// The shown shortcut text comes from the shortcut service, so it follows the configured
        /// key binding.
        /// </summary>
        public override string ShortcutLabel => _featureShortcutService.GetShortcut(Shortcut.CreateMenuItem);

        private void RefreshCreateMenuItems()
        {
            // ToList builds the wrappers once; a lazy sequence would create new wrappers, with new
            // subscriptions, on every enumeration and leave Destroy working on other instances.
            _createMenuItems = _createMenuItemProviders.SelectMany(provider => provider.CreateMenuItems)
                .Select(CreateDialogMenuItem)
                .ToList();

            Command.RaiseCanExecuteChanged();
        }

        private CreateMenuItem CreateDialogMenuItem(CreateMenuItem createMenuItem)
        {
            var logger = _loggerFactory.CreateLogger<CreateDialogMenuItem<CreateDialogViewModel>>();
            var createDialogMenuItem = new CreateDialogMenuItem<CreateDialogViewModel>(createMenuItem, _uiContext,
                logger);
            createDialogMenuItem.PropertyChanged += CreateDialogMenuItemOnPropertyChanged;
            return createDialogMenuItem;
        }

        public bool CanCreate()
        {
            // For example, with three entries where only one is both visible and enabled, the
            // command can run while the button is enabled.
            return IsEnabled && _createMenuItems.Any(x => x.IsVisible && x.IsEnabled);
        }

        public void Create()
        {
            // Exactly one qualifying entry is created at once; zero or two or more open the dialog
            // instead.
            if (_createMenuItems.Count(x => x.IsVisible && x.IsEnabled) == 1)
            {
                CreateFirstItem();
            }
            else
            {
                ShowCreateDialog();
            }
        }

        private void CreateFirstItem()
        {
            var createMenuItem = _createMenuItems.FirstOrDefault(x => x.IsVisible && x.IsEnabled);
            // The null-conditional call leaves nothing to do when no entry qualifies.
            createMenuItem?.Create();
        }

        private void ShowCreateDialog()
        {
            // The dialog receives every wrapped entry, including hidden or disabled ones.
            NavigationParameters navParameters = new()
            {
                [CreateDialogViewModel.ProvidersParam] = _createMenuItems, [CreateDialogViewModel.ShouldReturnFocusOnCloseParam] = false
            };
            _uiContext.DialogService.Show<CreateDialogViewModel>(navParameters);
        }

        private void CreateDialogMenuItemOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // nameof on this class gives the same property names the wrapped entries raise, so the
            // match is on those strings.
            if (e.PropertyName is nameof(IsVisible) or nameof(IsEnabled))
            {
                // CanExecuteChanged is raised through the dispatch service rather than directly
                // from the entry's notification.
                _uiContext.DispatchService.InvokeAsync(() => { Command.RaiseCanExecuteChanged(); });
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            _featureShortcutService.UnRegisterShortcutAction(Shortcut.CreateMenuItem);
            // Each handler is removed before its entry is destroyed, so destroyed entries no
            // longer point back to this item.
            _createMenuItems?.ForEach(x =>
            {
                x.PropertyChanged -= CreateDialogMenuItemOnPropertyChanged;
                x.Destroy();
            });
        }
    }
}
