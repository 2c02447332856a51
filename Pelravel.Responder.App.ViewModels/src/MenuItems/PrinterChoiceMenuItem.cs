/*
 * Adds a main menu entry whose submenu lists the installed printers and checks the user's saved
 * printer, or the system default when none is saved. The list is rebuilt from the printer service
 * on every Activate, and the entry is visible only while that list has entries. Each child is
 * hooked to ItemOnIsCheckedChanged when created, then unhooked and destroyed on Deactivate.
 * Checking a child silently unchecks its siblings and saves the child's label as the printer
 * preference.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels;
using Pelravel.Responder.App.ViewModels.Properties;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.Platform.Printing;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.MenuItems
{
    public class PrinterChoiceMenuItem : MainMenuItemViewModel
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly IUserPreferencesService _userPreferencesService;
        private readonly IPrinterService _printerService;

        public PrinterChoiceMenuItem(ILogger<NavBarPositionMenuItem> logger, ILoggerFactory loggerFactory, IUserPreferencesService userPreferencesService, IPrinterService printerService) : base(loggerFactory.CreateLogger<PrinterChoiceMenuItem>(), Resources.App_PrinterPreferenceMenuItem)
        {
            _loggerFactory = loggerFactory;
            _userPreferencesService = userPreferencesService;
            _printerService = printerService;
        }

        /// <summary>
        /// Derived from Children, so Activate raises its change explicitly after rebuilding the
        /// list.
        /// </summary>
        public override bool IsVisible => Children is not null && Children.Count > 0;

        public override void Activate()
        {
            var preferences = _userPreferencesService.GetUserPreferences();
            Children = CreateMenuItems(preferences);
            RaisePropertyChanged(nameof(IsVisible));
        }

        public override void Deactivate()
        {
            base.Deactivate();

            // Only printer children are unhooked and destroyed before the list is emptied.
            Children.OfType<PrinterChoiceItemViewModel>().ForEach(DestroySubMenuItem);
            Children.Clear();
        }

        public override void ExecuteCommand()
        {
            // Top level menu item. Intentionally left blank.
        }

        private List<MenuItemViewModel> CreateMenuItems(IPreferences preferences)
        {
            var installedPrinters = _printerService.GetInstalledPrinters();
            // A saved name wins over the system default. Example: installed A, B, C with no saved
            // name and default B gives B checked at position 1; a saved name of C checks C
            // instead.
            var defaultPrinterName = preferences.PrinterName ?? _printerService.GetDefaultPrinter();

            var items = new List<MenuItemViewModel>();
            for (var i = 0; i < installedPrinters.Count; i++)
            {
                var subMenuItem = CreateSubMenuItem(installedPrinters[i], i, defaultPrinterName);
                items.Add(subMenuItem);
            }

            return items;
        }

        private PrinterChoiceItemViewModel CreateSubMenuItem(string printerName, int position, string defaultPrinterName)
        {
            // Starts checked only on an exact, case-sensitive ordinal match with the default name.
            var subMenuItem = new PrinterChoiceItemViewModel(_loggerFactory.CreateLogger<PrinterChoiceItemViewModel>(), printerName, position, defaultPrinterName == printerName);
            subMenuItem.IsCheckedChanged += ItemOnIsCheckedChanged;
            return subMenuItem;
        }

        private void DestroySubMenuItem(PrinterChoiceItemViewModel item)
        {
            item.IsCheckedChanged -= ItemOnIsCheckedChanged;
            item.Destroy();
        }

        private void ItemOnIsCheckedChanged(object sender, bool isChecked)
        {
            // Unchecking is ignored here, so only a newly checked child clears its siblings and
            // updates the preference.
            if (sender is PrinterChoiceItemViewModel printerChoiceItem && isChecked)
            {
                // Every other child, whatever its type, is unchecked.
                Children.Where(x => !Equals(x, printerChoiceItem)).ForEach(x => x.SetIsCheckedWithoutRaise(false));

                // The label is the printer name the child was built from, so that name is what
                // gets saved.
                _userPreferencesService.UpdatePrinterPreference(printerChoiceItem.Label as string);
            }
        }

        private class PrinterChoiceItemViewModel : MenuItemViewModel
        {
            public PrinterChoiceItemViewModel(ILogger logger, string label, int position, bool isChecked) : base(logger, label, position: position, isChecked: isChecked)
            {
                // The command only checks this item; clearing siblings and saving the preference
                // are left to the parent's handler.
                Command = new ActionCommand(() => IsChecked = true);
            }
        }
    }
}
