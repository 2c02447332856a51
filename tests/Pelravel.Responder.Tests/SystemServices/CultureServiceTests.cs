/*
 * Checks the culture service from the system infrastructure registration. One test checks that
 * setting up culture copies the current thread culture into the process-wide defaults and into the
 * UI culture, and another checks that a localised label picks its translation by the current
 * culture name. Each test saves the culture values it changes and restores them in finally.
 */
using System.Globalization;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Infrastructure.System.Culture;
using Xunit;

namespace Pelravel.Responder.Tests.SystemServices;

/// <summary>
/// Tests in this collection run one at a time, because the default thread cultures are shared by
/// the whole process.
/// </summary>
[CollectionDefinition(nameof(CultureServiceTests), DisableParallelization = true)]
public class ProcessCultureCollection
{
}

[Collection(nameof(CultureServiceTests))]
public class CultureServiceTests
{
    private readonly ICultureService _cultureService = new ServiceCollection()
        .AddLogging()
        .AddSystemInfrastructureComponents()
        .BuildServiceProvider()
        .GetRequiredService<ICultureService>();

    [Fact]
    public void SetUpCulture_MakesTheThreadCultureTheDefaultForAllThreadsAndTheUi()
    {
        var (culture, uiCulture) = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture);
        var (defaultCulture, defaultUiCulture) = (CultureInfo.DefaultThreadCurrentCulture, CultureInfo.DefaultThreadCurrentUICulture);
        try
        {
            // The current and UI cultures differ before the call, so the assertions show that the
            // UI culture is replaced by the current culture rather than keeping its own.
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
            CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");

            _cultureService.SetUpCulture();

            Assert.Equal("de-DE", CultureInfo.DefaultThreadCurrentCulture?.Name);
            Assert.Equal("de-DE", CultureInfo.DefaultThreadCurrentUICulture?.Name);
            Assert.Equal("de-DE", CultureInfo.CurrentUICulture.Name);
        }
        finally
        {
            (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture) = (culture, uiCulture);
            (CultureInfo.DefaultThreadCurrentCulture, CultureInfo.DefaultThreadCurrentUICulture) = (defaultCulture, defaultUiCulture);
        }
    }

    [Fact]
    public void LocalisedLabel_TakesTheCurrentCulturesTranslationElseTheDefault()
    {
        var culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");

            // With the current culture set to de-DE, a dictionary holding only fr-FR has no match,
            // so the label falls back to its default text.
            using var translated = new LocalisedLabel("Send", new Dictionary<string, string> { ["de-DE"] = "Senden" }, _cultureService);
            using var untranslated = new LocalisedLabel("Send", new Dictionary<string, string> { ["fr-FR"] = "Envoyer" }, _cultureService);

            Assert.Equal("Senden", translated.Value);
            Assert.Equal("Send", untranslated.Value);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}
