/*
 * Offers a submenu that lists every installed printer and checks the user's saved printer, or the
 * system default when none is saved. A new choice is saved to user preferences. The list is
 * rebuilt from the printer service on each Activate, and the parent is shown only while that list
 * has entries, so with no printers installed the entry is hidden. Each child subscribes this item
 * to its check event when created and is unsubscribed and destroyed on Deactivate. Checking one
 * child silently clears its siblings before the preference is written.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.Platform.Printing;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.App.ViewModels.Global.Properties;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems;

public class PrinterChoiceMenuItem: MainMenuItemViewModel
{
    private readonly ILoggerFactory _loggerFactory;
    private readonly IUserPreferencesService _userPreferencesService;
    private readonly IPrinterService _printerService;

    public PrinterChoiceMenuItem(ILogger<PrinterChoiceMenuItem> logger,
        IUiContext uiContext,
        ILoggerFactory loggerFactory,
        IUserPreferencesService userPreferencesService,
        IPrinterService printerService)
        : base(logger, uiContext, Resources.App_PrinterPreferenceMenuItem)
    {
        _loggerFactory = loggerFactory;
        _userPreferencesService = userPreferencesService;
        _printerService = printerService;
    }
    
    public override string AutomationId => @"MainMenuPrinter";
    
    /// <summary>
    /// True only when Children is non-null and holds at least one printer.
    /// </summary>
    public override bool IsVisible => Children is { Count: > 0 };
    
    public override void Activate()
    {
        IPreferences userPreferences = _userPreferencesService.GetUserPreferences();
        Children = CreateMenuItems(userPreferences);
        // IsVisible is derived from Children, so its change is announced explicitly after the
        // rebuild.
        RaisePropertyChanged(nameof(IsVisible));
    }
    
    public override void Deactivate()
    {
        base.Deactivate();

        Children.OfType<PrinterChoiceItemViewModel>().ForEach(DestroySubMenuItem);
        Children = [];
    }
    

    public override void ExecuteCommand()
    {
        // no op
    }
    
    private List<MenuItemViewModel> CreateMenuItems(IPreferences preferences)
    {
        IReadOnlyList<string> availablePrinters = _printerService.GetInstalledPrinters();
        // A saved name wins over the system default; for example, a saved "Office" with default
        // "Lab" checks Office, while with no saved name Lab is checked.
        string? userDefaultPrinter = preferences.PrinterName ?? _printerService.GetDefaultPrinter();
        var menuItems = new List<MenuItemViewModel>();
        
        // The loop index becomes each child's position, which keeps the printer service's order.
        for (var i = 0; i < availablePrinters.Count; i++)
        {
            PrinterChoiceItemViewModel printerChoiceItemViewModel = CreateSubMenuItem(availablePrinters[i], i, userDefaultPrinter!);
            menuItems.Add(printerChoiceItemViewModel);
        }
        
        return menuItems;
    }
    
    private PrinterChoiceItemViewModel CreateSubMenuItem(
        string printerName,
        int position,
        string defaultPrinterName)
    {
        // A printer starts checked only when its name equals the default exactly, using the
        // ordinal, case-sensitive string comparison.
        var item = new PrinterChoiceItemViewModel(_loggerFactory.CreateLogger<PrinterChoiceItemViewModel>(),
            _uiContext,
            printerName,
            position,
            defaultPrinterName == printerName);
        
        item.IsCheckedChanged += ItemOnIsCheckedChanged;
        return item;
    }

    private void DestroySubMenuItem(PrinterChoiceItemViewModel item)
    {
        item.IsCheckedChanged -= ItemOnIsCheckedChanged;
        item.Destroy();
    }

    private void ItemOnIsCheckedChanged(object? sender, bool isChecked)
    {
        if ((sender is PrinterChoiceItemViewModel printerChoiceItem) && isChecked)
        {
            // Transition the selected state of other children to false
            Children.Where(x => !Equals(x, printerChoiceItem))
                .ForEach(x => x.SetIsCheckedWithoutRaise(false));

            // The child's label is the printer name it was built from, so that label is what gets
            // stored as the preference.
            _userPreferencesService.UpdatePrinterPreference(printerChoiceItem.Label as string);
        }
    }

    /// <summary>
    /// A plain MenuItemViewModel whose command marks it checked; siblings are unchecked only
    /// through the parent.
    /// </summary>
    private class PrinterChoiceItemViewModel : MenuItemViewModel
    {
        public PrinterChoiceItemViewModel(ILogger<PrinterChoiceItemViewModel> logger,
            IUiContext uiContext,
            string label,
            int position,
            bool isChecked)
            : base(logger, uiContext, label, index: position, isChecked: isChecked)
        {
            // The command only sets IsChecked to true, and the parent's IsCheckedChanged handler
            // clears the siblings and saves the preference.
            Command = CreateCommand(Infrastructure.ViewModels.Logging.UserAction.TogglePrinter, () => { IsChecked = true; });
        }
        
    }
}
