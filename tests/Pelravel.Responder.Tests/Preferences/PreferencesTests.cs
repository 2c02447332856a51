/*
 * Runs the preferences parts end to end on a temporary folder. Each PreferencesTestHost is one run
 * of the program, so a second host on the same _root checks what was persisted. Saves happen in
 * the background, so every write is followed by SavedAsync polling the repository before sign-out
 * or dispose. The tests cover per-user versus global scope, defaults, upgrading stored data of an
 * older form, and map update events.
 */
using Pelravel.Responder.Core.Login.Internal.Models.GlobalPreferences;
using Pelravel.Responder.Core.Preferences.Internal;
using Pelravel.Responder.Core.Preferences.Internal.Repositories;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Core.Preferences.Models.Mapping;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Model;
using Xunit;
using static Pelravel.Responder.Tests.Preferences.PreferencesTestHost;

namespace Pelravel.Responder.Tests.Preferences;

public sealed class PreferencesTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own folder, which Dispose deletes recursively.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("pelravel-preferences-").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    [Fact]
    public async Task A_preference_set_by_one_user_is_read_back_for_that_user_only_and_a_global_one_for_all()
    {
        // Disposing the host at the end of this block signs the user out if still signed in.
        await using (var run = new PreferencesTestHost(_root))
        {
            await run.StartAsync();
            await run.SignInAsync("alice");
            run.User.UpdateApplicationScale(1.25);
            run.User.UpdatePrinterPreference("Front desk");
            run.User.UpdateCadBookOnParameters(new CadBookOnUserParams { UnitNumber = "A1", CoverageAreaId = ["North"] });
            run.Global.CameraUrl = "http://localhost:8081";
            run.Global.LoginBrowserType = BrowserType.External;
            // Waits for each repository to hold the new values before signing out, so they are
            // stored before the session's storage is unloaded.
            await SavedAsync(run.Get<IUserPreferencesRepository>(), p => p.PrinterName == "Front desk");
            await SavedAsync(run.Get<ICadBookOnParamsRepository>(), p => p.UnitNumber == "A1");
            // CameraUrl and LoginBrowserType were set through Global, so they are waited for in
            // the global repository, not the per-user one.
            await SavedAsync(run.Get<IGlobalPreferencesRepository>(), p => p.CameraUrl != null && p.LoginBrowserType == BrowserType.External);
            await run.SignOutAsync();

            await run.SignInAsync("bob");
            // Bob starts without Alice's book-on parameters.
            Assert.Null(run.User.GetCadBookOnUserParams().UnitNumber);
            run.User.UpdateApplicationScale(1.5);
            await SavedAsync(run.Get<IUserPreferencesRepository>(), p => p.ApplicationScale == 1.5);
            // The scale also reaches the global user preferences repository, which is what the
            // next run can read before anyone signs in.
            await SavedAsync(run.Get<IGlobalUserPreferencesRepository>(), p => p.ApplicationScale == 1.5);
        }

        await using (var run = new PreferencesTestHost(_root))
        {
            // A second run on the same folder reads what the first run stored.
            await run.StartAsync();
            // Before sign-in the program knows the last user's display preferences.
            Assert.Equal(1.5, run.User.GetUserPreferences().ApplicationScale);
            Assert.Equal("http://localhost:8081", run.Global.CameraUrl);
            Assert.Equal(BrowserType.External, run.Global.LoginBrowserType);

            await run.SignInAsync("alice");
            // Alice's own scale of 1.25 replaces the 1.5 that the last user, Bob, left for the
            // signed-out state.
            Assert.Equal(1.25, run.User.GetUserPreferences().ApplicationScale);
            Assert.Equal("Front desk", run.User.GetUserPreferences().PrinterName);
            Assert.Equal(["North"], run.User.GetCadBookOnUserParams().CoverageAreaId);
            await run.SignOutAsync();

            await run.SignInAsync("bob");
            Assert.Equal(1.5, run.User.GetUserPreferences().ApplicationScale);
            Assert.Null(run.User.GetCadBookOnUserParams().UnitNumber);
        }
    }

    [Fact]
    public async Task Without_saved_preferences_the_defaults_apply()
    {
        await using var run = new PreferencesTestHost(_root);
        await run.StartAsync();
        Assert.True(run.User.GetUserPreferences().IsLightMode);
        // Against an empty folder: light mode, a scale of 1 and the internal login browser.
        Assert.Equal(1, run.User.GetUserPreferences().ApplicationScale);
        Assert.Equal(BrowserType.Internal, run.Global.LoginBrowserType);

        await run.SignInAsync("alice");
        Assert.Null(run.User.GetCadBookOnUserParams().UnitNumber);
        Assert.Empty(run.User.GetMonitorAreas());
        Assert.Empty(run.User.GetMapPreferences().LayersSettings);
    }

    [Fact]
    public async Task Preferences_saved_in_an_older_form_are_upgraded_when_read()
    {
        await using var run = new PreferencesTestHost(_root);
        await run.StartAsync();
        await run.SignInAsync("alice");
        var database = run.Get<IObjectDatabase>();
        // Writes older model types wrapped with a version string directly through the object
        // database, under the scopes and keys the repositories read. Signing out and back in makes
        // them be read again.
        await database.PutAsync(RepositoryScope.UserOnly, ["Core"], "UserPreferences", new UpgradableVersionedWrapper(
            new NonGroupingToggleUserPreferences { IsLightMode = false, ApplicationScale = 1.5, PrinterName = "Front desk" }, "1.0.0.0"));
        await database.PutAsync(RepositoryScope.UserInAgency, ["Cad"], "BookOnParams", new UpgradableVersionedWrapper(
            new OldCadBookOnUserParams { UnitNumber = "A1", RoleId = "Patrol", CoverageAreaId = "North" }, "1.0.0.0"));
        await run.SignOutAsync();

        await run.SignInAsync("alice");

        var preferences = run.User.GetUserPreferences();
        Assert.False(preferences.IsLightMode);
        Assert.Equal(1.5, preferences.ApplicationScale);
        Assert.Equal("Front desk", preferences.PrinterName);
        // A field absent from the older form reads as false.
        Assert.False(preferences.IsWorkspaceGroupingToggled);
        var bookOn = run.User.GetCadBookOnUserParams();
        Assert.Equal(("A1", "Patrol"), (bookOn.UnitNumber, bookOn.RoleId));
        // The older single CoverageAreaId string comes back as a one-element list.
        Assert.Equal(["North"], bookOn.CoverageAreaId);
    }

    [Fact]
    public async Task Map_layer_and_basemap_choices_are_announced_and_kept()
    {
        await using (var run = new PreferencesTestHost(_root))
        {
            await run.StartAsync();
            await run.SignInAsync("alice");
            int layersUpdated = 0, basemapUpdated = 0;
            run.User.LayerPreferencesUpdated += (_, _) => layersUpdated++;
            run.User.BasemapPreferenceUpdated += (_, _) => basemapUpdated++;

            run.User.UpdateLayerPreferences([new LayerSetting { Id = "hydrants", IsVisible = true, Label = "Hydrants" }, new LayerSetting { Id = "beats" }]);
            run.User.UpdateBasemapPreference("streets");
            // The same basemap is set twice, and the expected counts are (1, 1), so repeating an
            // unchanged value raises no event.
            run.User.UpdateBasemapPreference("streets");

            Assert.Equal((1, 1), (layersUpdated, basemapUpdated));
            await SavedAsync(run.Get<IMapPreferencesRepository>(), m => m.BasemapName == "streets" && m.LayersSettings.Count == 2);
        }

        await using (var run = new PreferencesTestHost(_root))
        {
            await run.StartAsync();
            await run.SignInAsync("alice");
            var map = run.User.GetMapPreferences();
            Assert.Equal("streets", map.BasemapName);
            Assert.True(map.LayersSettings["hydrants"].IsVisible);
            // "beats" was created without setting IsVisible, and it comes back false.
            Assert.False(map.LayersSettings["beats"].IsVisible);
        }
    }
}
