/*
 * Tests parts of the main window resolved from the app host: the main menu with its sign-out
 * dialog, the shortcut help dialog, the developer tools' location source item with its details
 * rows, and the offline banner. Features are switched on per test through the host's feature
 * pairs. Services are replaced by Fake instances registered as singletons, and the member names
 * these fakes record are read back from host.Calls.
 */
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Global.Dialogs;
using Pelravel.Responder.App.ViewModels.Global.Dialogs.About;
using Pelravel.Responder.App.ViewModels.Global.Main;
using Pelravel.Responder.App.ViewModels.Global.MenuItems;
using Pelravel.Responder.App.ViewModels.Global.MenuItems.DevTools;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Distribution.Services;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Platform.System;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.ViewModels.Banners;
using Pelravel.Responder.Infrastructure.ViewModels.Main;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Xunit;

namespace Pelravel.Responder.Tests.App;

public class MainWindowTests
{
    [Fact]
    public async Task MainMenu_OffersTheRegisteredItems_AndSignOutAsksBeforeItSignsOut()
    {
        // Only the developer tools feature is turned on.
        using var host = new AppViewModelTestHost(features: ("IsDevToolsEnabled", true));
        var root = host.Get<RootViewModel>();
        await host.Get<INavigationService>().NavigateAsync<IMainViewModel>("RootRegion");

        // After navigating to the main view, the menu shows.
        Assert.True(root.MainMenu.IsMenuVisible);
        Assert.Equal("Dana Reyes", root.MainMenu.UserName);
        // The demo tools are off in this agency's features, the developer tools on.
        Assert.Equal(
            ["MainMenuAppUpdate", "MainMenuSwitchAgency", "MainMenuReset PIN", "-",
             "MainMenuMuteAudioNotifications", "MainMenuLightDarkMode", "MainMenuAppScaling", "MainMenuPrinter", "MainMenuNavBarPosition", "-",
             "MainMenuKeyboardShortcuts", "MainMenuAbout", "MainMenuSupport", "MainMenuDeveloper Tools", "-",
             "MainMenuSignOut"],
            root.MainMenu.MenuItems.Select(i => i.IsSeparator ? "-" : i.AutomationId));

        // Running the sign-out item only opens a dialog; the next assertions confirm LogoutAsync
        // has not been called yet.
        root.MainMenu.MenuItems.OfType<SignOutMenuItem>().Single().Command.Execute(null);
        var dialog = Assert.IsType<SignOutDialogViewModel>(Assert.Single(host.Get<IDialogService>().Region.OpenDialogs));
        Assert.DoesNotContain("LogoutAsync", host.Calls);

        // Nothing else has sign-out work to wait for: the officer's choice signs out.
        dialog.SignOutCommand.Execute(null);

        // Choosing sign out in the dialog calls LogoutAsync and closes the dialog.
        Assert.Contains("LogoutAsync", host.Calls);
        Assert.Empty(host.Get<IDialogService>().Region.OpenDialogs);
    }

    [Fact]
    public void ShortcutHelp_ListsTheAgencysShortcutsInTheirGroups()
    {
        // Only four shortcuts have keys. Every other shortcut gets null from GetShortcut through
        // GetValueOrDefault.
        var keys = new Dictionary<Shortcut, string> { [Shortcut.Logout] = "Ctrl+L", [Shortcut.Cad] = "F2", [Shortcut.CadCurrentIncident] = "F9", [Shortcut.ZoomIn] = "Ctrl+Add" };
        // GetShortcut is answered by a function, so each call looks up its Shortcut argument in
        // keys. IsCadEnabled is switched on.
        using var host = new AppViewModelTestHost(s => s.AddSingleton(Fake.Of<IFeatureShortcutService>(null, ("Shortcuts", keys),
            ("GetShortcut", (Func<object?[], object?>)(args => keys.GetValueOrDefault((Shortcut)args[0]!))))), ("IsCadEnabled", true));

        // The shortcut menu item is resolved and run directly, without opening the menu.
        host.Get<ShortcutMenuItem>().Command.Execute(null);

        var dialog = Assert.IsType<ShortcutDialogViewModel>(Assert.Single(host.Get<IDialogService>().Region.OpenDialogs));
        Assert.Equal("Shortcut Help", dialog.Title);
        // Shortcuts without a key are left out; the CAD group is there because CAD is on.
        Assert.Equal(
            [("Core Navigation", "Log out of the application, CAD"), ("CAD Shortcuts", "Go to Incident"), ("Display Shortcuts", "Zoom In")],
            dialog.ShortcutGroups.Take(3).Select(g => (g.GroupDescription, string.Join(", ", g.Shortcuts.Select(r => r.Description)))));
        // "Ctrl+L" becomes two key labels, split at the plus sign.
        Assert.Equal(["Ctrl", "L"], dialog.ShortcutGroups.First().Shortcuts[0].KeyLabels);
        // The last group is Editing Shortcuts, with 12 rows, and it is flagged IsLast.
        Assert.Equal(("Editing Shortcuts", 12, true), (dialog.ShortcutGroups.Last().GroupDescription, dialog.ShortcutGroups.Last().Shortcuts.Count, dialog.ShortcutGroups.Last().IsLast));
    }

    [Fact]
    public void LocationSource_NoneActive_ShowsNoneAndNoChoiceChecked_TheOsSourceShowsItsStatus()
    {
        // The CurrentSource answer reads this variable on each call, so assigning it later changes
        // what the fake returns without registering it again.
        ILocationSource? current = null;
        // The details view's other services are plain fakes that answer default values.
        using var host = new AppViewModelTestHost(s => s.AddSingleton(Fake.Of<ISpecService>()).AddSingleton(Fake.Of<ISpecFeatures>()).AddSingleton(Fake.Of<IDeviceService>())
            .AddSingleton(Fake.Of<ICadProvisioningService>()).AddSingleton(Fake.Of<ISystemInfoService>()).AddSingleton(Fake.Of<ISystemLauncherService>())
            .AddSingleton(Fake.Of<IDistributionStatusService>()).AddSingleton(Fake.Of<ILocationService>(null,
            ("AvailableSources", new[] { LocationSourceType.Os }), ("CurrentSource", (Func<object?[], object?>)(_ => current)))), ("IsDevToolsEnabled", true));
        // Rows resolves the details view and reads its sixth section (index 5) on every call.
        string Rows() => string.Join(", ", host.Get<MoreDetailsViewModel>().DetailSections.ElementAt(5).Fields.Select(f => $"{f.Label}: {f.Value}"));
        var menu = host.Get<IEnumerable<DevToolsSubMenuItem>>().OfType<LocationSourceMenuItem>().Single();

        // With no current source, the OS choice stays unchecked after Activate.
        menu.Activate();
        Assert.False(menu.Children.OfType<LocationSourceSubMenuItem>().Single().IsChecked);
        // With no source, only the source row shows, reading None.
        Assert.Equal("Location Source: None", Rows());

        // An OS source adds a Status row after the source row.
        current = Fake.Of<IOsLocationSource>(null, ("Source", LocationSourceType.Os), ("Status", "Allowed"));
        Assert.Equal("Location Source: Os, Status: Allowed", Rows());
    }

    [Fact]
    public void OfflineBanner_ShowsWhenCommsGoOffline_AndHidesWhenTheyReturn()
    {
        using var host = new AppViewModelTestHost();
        var banner = host.Get<IOfflineBannerViewModel>();
        Assert.False(banner.IsVisible);

        // Offline for two minutes: past the minute the banner waits.
        host.Comms.Set(CommsStatus.ConnectionFailing, DateTimeOffset.Now.AddMinutes(-2));
        Assert.True(banner.IsVisible);

        host.Comms.Set(CommsStatus.Connected);
        Assert.False(banner.IsVisible);

        // Just gone offline, the banner waits its minute, unless a CAD session relies on the link.
        host.Comms.Set(CommsStatus.ConnectionFailing, DateTimeOffset.Now);
        Assert.False(banner.IsVisible);
        host.Comms.Set(CommsStatus.Connected);
        // With CAD connected, the same fresh failure shows the banner at once.
        host.CadStatus = CadStatus.Connected;
        host.Comms.Set(CommsStatus.ConnectionFailing, DateTimeOffset.Now);
        Assert.True(banner.IsVisible);
    }
}
