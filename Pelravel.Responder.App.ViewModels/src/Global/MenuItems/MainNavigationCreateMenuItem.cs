/*
 * Create button for the main navigation. It collects the create items from every provider, wraps
 * each in a CreateDialogMenuItem and listens for their visibility and enabled changes. The command
 * can run only when at least one wrapped item is visible and enabled. With exactly one usable
 * item, that item is created directly; otherwise a choice dialog lists all wrapped items. The
 * create shortcut is registered in the constructor and released in Destroy, together with the
 * wrappers' handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Global.Main;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems
{
    public class MainNavigationCreateMenuItem : MenuItemViewModel
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly IEnumerable<ICreateMenuItemProvider> _createMenuItemProviders;
        private readonly IFeatureShortcutService _featureShortcutService;
        private IEnumerable<CreateMenuItem> _createMenuItems;

        public MainNavigationCreateMenuItem(ILoggerFactory loggerFactory, IUiContext uiContext, IEnumerable<ICreateMenuItemProvider> createMenuItemProviders, IFeatureShortcutService featureShortcutService)
            : base(loggerFactory.CreateLogger<MainNavigationCreateMenuItem>(), uiContext, Global.Properties.Resources.App_CreateTooltip, icon: "IconAdd")
        {
            _loggerFactory = loggerFactory;
            _createMenuItemProviders = createMenuItemProviders;
            _featureShortcutService = featureShortcutService;

            // The lambda reads Command when the shortcut fires, not at registration, so it picks
            // up the command assigned on the next line.
            _featureShortcutService.RegisterShortcutAction(Shortcut.Create, _ => Command.TryExecute());

            Command = CreateCommand(UserAction.Create, () => Create(), () => CanCreate(), true);

            // This call must come after Command is assigned, because it raises CanExecuteChanged
            // on the command.
            RefreshCreateMenuItems();
        }

        public override string ShortcutLabel => _featureShortcutService.GetShortcut(Shortcut.Create);

        private void RefreshCreateMenuItems()
        {
            // ToList builds the wrappers once, so the same subscribed instances are used by the
            // checks below and by Destroy.
            _createMenuItems = _createMenuItemProviders.SelectMany(provider => provider.CreateMenuItems).Select(CreateDialogMenuItem).ToList();

            Command.RaiseCanExecuteChanged();
        }

        private CreateMenuItem CreateDialogMenuItem(CreateMenuItem createMenuItem)
        {
            var createDialogLogger = _loggerFactory.CreateLogger<CreateDialogMenuItem<CreateDialogViewModel>>();
            var createDialogMenuItem = new CreateDialogMenuItem<CreateDialogViewModel>(createMenuItem, _uiContext, createDialogLogger);

            createDialogMenuItem.PropertyChanged += CreateDialogMenuItemOnPropertyChanged;

            return createDialogMenuItem;
        }

        public bool CanCreate()
        {
            // For example, three items with only one both visible and enabled still allow
            // creating. If none are usable, the command is disabled.
            return IsEnabled && _createMenuItems.Any(x => x.IsVisible && x.IsEnabled);
        }

        public void Create()
        {
            // Exactly one usable item is created without a dialog. Two or more open the dialog;
            // zero also reaches the dialog if Create is called directly.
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
            _createMenuItems.FirstOrDefault(x => x.IsVisible && x.IsEnabled)?.Create();
        }

        private void ShowCreateDialog()
        {
            // The dialog receives every wrapped item, including hidden or disabled ones, and is
            // told not to return focus when it closes.
            _uiContext.DialogService.Show<CreateDialogViewModel>(new NavigationParameters { [CreateDialogViewModel.ProvidersParam] = _createMenuItems, [CreateDialogViewModel.ShouldReturnFocusOnCloseParam] = false });
        }

        private void CreateDialogMenuItemOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only visibility and enabled changes affect CanCreate. The refresh is posted to the
            // UI dispatcher rather than raised inline.
            if (e.PropertyName is nameof(IsVisible) or nameof(IsEnabled))
            {
                _uiContext.DispatchService.InvokeAsync(() => Command.RaiseCanExecuteChanged());
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            _featureShortcutService.UnRegisterShortcutAction(Shortcut.Create);
            // Each wrapper is unsubscribed before it is destroyed, so a destroyed wrapper no
            // longer refreshes this command.
            _createMenuItems?.ForEach(x =>
            {
                x.PropertyChanged -= CreateDialogMenuItemOnPropertyChanged;
                x.Destroy();
            });
        }
    }
}
