/*
 * Checks that the feature service combines the downloaded agency spec with the user's permissions,
 * and that the shortcut service hands out function keys only to enabled features. The spec is
 * served by the test host, downloaded through the spec service, and features are read after
 * FeaturesUpdated. Permissions are then changed on the host's fake and read again. Shortcuts are
 * checked across sign-out and sign-in against a spec that is already stored.
 */
using Pelravel.Responder.Core.Configuration.Services;
using Xunit;

namespace Pelravel.Responder.Tests.Configuration;

public sealed class FeatureServiceTests : IDisposable
{
    /// <summary>
    /// Adds commonQuery to the spec's enabled features by exact text replacement. If the shared
    /// JSON spells that array any other way, Replace silently changes nothing and the search
    /// assertions fail.
    /// </summary>
    private static readonly string s_spec =
        AgencySpecJson.Spec.Replace("\"enabledFeatures\": [\"cad\", \"notes\"]", "\"enabledFeatures\": [\"cad\", \"notes\", \"commonQuery\"]");

    private readonly string _root = Directory.CreateTempSubdirectory("pelravel-config-").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    [Fact]
    public async Task Features_ComeFromTheSpecsFlagsAndExperimentalLevel_AndTheUsersPermissions()
    {
        await using var host = new ConfigurationTestHost(_root);
        host.ServeSpec(s_spec);
        await host.StartAsync();
        await host.SignInAsync();
        var features = host.Get<IFeatureService>();
        var updates = 0;
        features.FeaturesUpdated += (_, _) => updates++;
        // Before any spec is downloaded, CAD reads as disabled.
        Assert.False(features.IsCadEnabled());

        await host.Get<ISpecService>().DownloadAsync();
        await features.WaitUntilFeaturesAvailableAsync(default);

        // One download raises FeaturesUpdated exactly once.
        Assert.Equal(1, updates);
        Assert.True(features.IsCadEnabled());
        Assert.True(features.IsSearchEnabled());
        Assert.False(features.IsRecordsSearchEnabled());
        Assert.True(features.IsSearchDestinationEnabled("state"));
        Assert.False(features.IsSearchDestinationEnabled("records"));
        Assert.False(features.IsSearchDestinationEnabled("elsewhere"));
        Assert.True(features.IsBoloEnabled());
        Assert.False(features.IsUwmLayersEnabled());
        Assert.False(features.IsAwareEnabled());
        Assert.Equal(NoteType.FullNote, features.GetEnabledNoteType());

        // The changes take effect at the next query with no new download, so each query reads the
        // current permissions.
        host.Permissions.IsCadAllowed = false;
        host.Permissions.AllowViewBOLOs = false;
        host.Permissions.PermittedCqRequestTypes = [];
        // Turning evidence collections on changes the note type from full notes to media
        // collections.
        host.Permissions.UseEvidenceCollections = true;
        Assert.False(features.IsCadEnabled());
        Assert.False(features.IsBoloEnabled());
        Assert.False(features.IsSearchDestinationEnabled("state"));
        Assert.Equal(NoteType.MediaCollection, features.GetEnabledNoteType());
    }

    [Fact]
    public async Task Shortcuts_GiveTheNextFKeyToEachEnabledFeature_WhenLoadingCompletes_AndClearAtSignOut()
    {
        await using var host = new ConfigurationTestHost(_root);
        host.ServeSpec(s_spec);
        await host.StartAsync();
        await host.SignInAsync();
        await host.Get<ISpecService>().DownloadAsync();
        // Signing out after the download empties the shortcuts; the next sign-in assigns them
        // again from the stored spec.
        await host.SignOutAsync();
        var shortcuts = host.Get<IFeatureShortcutService>();
        Assert.Empty(shortcuts.Shortcuts);

        await host.SignInAsync();

        Assert.Equal("F1", shortcuts.GetShortcut(Shortcut.Cad));
        Assert.Equal("Ctrl+F4", shortcuts.GetShortcut(Shortcut.CadCurrentIncident));
        Assert.Equal("F5", shortcuts.GetShortcut(Shortcut.Search));
        Assert.Equal("F6", shortcuts.GetShortcut(Shortcut.Workspace));
        Assert.Null(shortcuts.GetShortcut(Shortcut.Camera));
        Assert.Equal("F7", shortcuts.GetShortcut(Shortcut.Bolo));
        // An index of -1 means the feature has no shortcut.
        Assert.Equal(-1, shortcuts.GetShortcutIndex(Shortcut.Dev));

        await host.SignOutAsync();
        Assert.Empty(shortcuts.Shortcuts);
    }
}
