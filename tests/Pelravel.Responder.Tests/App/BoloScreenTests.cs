/*
 * Drives the BOLO screens through the app's view models, with a fake BOLO service whose change
 * stream comes from a DynamicData SourceCache, so adding or removing BOLOs in the cache updates
 * the screen. Each test fills the cache and starts a host with the BOLO feature on. It then
 * navigates the main view into RootRegion and waits until BoloRegion shows the home list. One test
 * opens a BOLO and checks the expanded view's sections and visible person fields. The other
 * changes the status and search text and checks which BOLOs pass the host's filter.
 */
using DynamicData;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.App.Services.Bolo.Models;
using Pelravel.Responder.App.Services.Bolo.Services;
using Pelravel.Responder.App.ViewModels.Bolo;
using Pelravel.Responder.App.ViewModels.Bolo.Fields;
using Pelravel.Responder.App.ViewModels.Bolo.Items;
using Pelravel.Responder.App.ViewModels.Global.Main;
using Pelravel.Responder.Infrastructure.ViewModels.Main;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Tests.Camera;
using Xunit;

namespace Pelravel.Responder.Tests.App;

public class BoloScreenTests
{
    /// <summary>A BOLO as the BOLO service hands it in: it matches a filter on its status and title.</summary>
    private static IBolo Bolo(string id, BoloStatus status, string title) => Fake.Of<IBolo>(null,
        ("Id", id), ("Status", status), ("Title", title), ("BoloRef", id.ToUpperInvariant()),
        ("Subjects", Fake.Of<IBoloSubjects>(null, ("Values", new List<IBoloSubject>()))),
        ("MatchesFilter", (Func<object?[], object?>)(args => args[0] is BoloFilter filter
            && (filter.Status is null || filter.Status == status)
            && (!filter.HasText || title.Contains(filter.Text!, StringComparison.OrdinalIgnoreCase)))));

    /// <summary>
    /// The subject is faked as the given interface T with an empty attachments list, and the extra
    /// answers come after the id and label. A member name given twice throws, because the fake
    /// turns the pairs into a dictionary.
    /// </summary>
    private static IBoloSubject Subject<T>(string id, string label, params (string Member, object? Answer)[] answers) where T : class, IBoloSubject =>
        Fake.Of<T>(null, [("Id", id), ("Label", label), ("Attachments", Fake.Of<IBoloAttachments>(null, ("Values", new List<IBoloAttachment>()))), .. answers]);

    /// <summary>The BOLO service hands in the BOLOs of the cache.</summary>
    private static AppViewModelTestHost Host(SourceCache<IBolo, string> bolos) =>
        new(s => s.AddSingleton(Fake.Of<IBoloService>(null, ("ConnectToBoloChanges", bolos.Connect()))), ("IsBoloEnabled", true));

    /// <summary>BOLOs are the only section this agency has, so the main page opens their home list.</summary>
    private static async Task<BoloHomeViewModel> OpenHomeAsync(AppViewModelTestHost host)
    {
        // The region collection is read before navigating, so the wait below can poll it for
        // BoloRegion.
        var regions = host.Get<INavigationService>().RegionCollection;
        host.Get<RootViewModel>();
        await host.Get<INavigationService>().NavigateAsync<IMainViewModel>("RootRegion");
        // TryGetRegionByName is used while BoloRegion may not exist yet; the indexer below runs
        // only once this wait has passed.
        await CameraTestHost.UntilAsync(() => regions.TryGetRegionByName("BoloRegion", out var region) && region.Current is BoloHomeViewModel);
        return (BoloHomeViewModel)regions["BoloRegion"]!.Current!;
    }

    [Fact]
    public async Task BoloItem_OpensExpanded_WithTheOverviewAndASectionForEachKindOfSubject()
    {
        var subjects = new List<IBoloSubject>
        {
            Subject<IBoloPersonSubject>("s1", "Jo Doe", ("Role", "Suspect"), ("HairColor", "Brown")),
            Subject<IBoloVehicleSubject>("s2", "Red sedan"),
            Subject<IBoloGeneralSubject>("s3", "Stolen trailer"),
        };
        // Built directly instead of through Bolo so that it carries the three subjects.
        // MatchesFilter has no answer here, so it would return false; this test reads the home
        // list without the filter.
        var bolo = Fake.Of<IBolo>(null, ("Id", "b1"), ("Status", BoloStatus.Active), ("Title", "Armed robbery"), ("BoloRef", "B-1"),
            ("Subjects", Fake.Of<IBoloSubjects>(null, ("Values", subjects))));
        using var bolos = new SourceCache<IBolo, string>(b => b.Id);
        bolos.AddOrUpdate(bolo);
        // Using declarations dispose in reverse order, so the host is disposed before the cache it
        // is connected to.
        using var host = Host(bolos);
        var regions = host.Get<INavigationService>().RegionCollection;

        (await OpenHomeAsync(host)).Bolos.Single().OpenCommand.Execute(null);

        // Opening replaces the home list in the same region with the expanded view.
        await CameraTestHost.UntilAsync(() => regions["BoloRegion"]!.Current is BoloExpandedViewModel);
        var expanded = (BoloExpandedViewModel)regions["BoloRegion"]!.Current!;
        Assert.Equal("Armed robbery", expanded.Bolo!.Title);
        // The overview section comes first, then one section for each subject, in the order of the
        // subjects list.
        Assert.Equal([typeof(BoloSectionOverviewViewModel), typeof(BoloSectionPersonViewModel), typeof(BoloSectionVehicleViewModel), typeof(BoloSectionGeneralSubjectViewModel)],
            expanded.Sections!.Select(x => x.GetType()));
        // Index 1 is the first subject section, the person's.
        var person = (BoloSectionPersonViewModel)expanded.Sections![1];
        Assert.Equal(("Jo Doe", "Suspect"), (person.Label, person.Subtitle));
        // Blank details take no room.
        Assert.Equal([("Role", "Suspect"), ("Hair", "Brown")],
            person.Fields.OfType<BoloPrimitiveTextFieldViewModel>().Where(f => f.IsVisible).Select(f => (f.Label, f.Value)));
    }

    [Fact]
    public async Task BoloList_ShowsWhatTheStatusAndSearchTextTheOfficerChoosesMatch()
    {
        using var bolos = new SourceCache<IBolo, string>(b => b.Id);
        // Two BOLOs are Active and one is Closed, and two titles contain "Red", so each filter
        // step below removes a different BOLO.
        bolos.AddOrUpdate([Bolo("b1", BoloStatus.Active, "Red sedan"), Bolo("b2", BoloStatus.Closed, "Red pickup"), Bolo("b3", BoloStatus.Active, "Missing hiker")]);
        using var host = Host(bolos);

        var home = await OpenHomeAsync(host);
        // The host's filter is applied to the home list's items on each call, so every assertion
        // sees the filter as it stands at that moment.
        string[] Shown() => home.Bolos.Where(b => host.Filter!(b)).Select(b => b.Id).ToArray();
        // With no status chosen and no text, all three pass.
        Assert.Equal(["b1", "b2", "b3"], Shown());

        // Choosing Active drops b2, which is Closed. The next assertion shows three options, with
        // the first one unticked.
        home.SearchFilter.Statuses.Single(s => s.Value == BoloStatus.Active).IsSelected = true;
        Assert.Equal(["b1", "b3"], Shown());
        Assert.Equal([false, true, false], home.SearchFilter.Statuses.Select(s => s.IsSelected));

        // "red" matches "Red sedan" and "Red pickup" regardless of case, but only b1 of these two
        // is also Active.
        home.SearchFilter.SearchText = "red";
        Assert.Equal(["b1"], Shown());

        // "All" takes the status choice back, the search text stays; an option can't be unticked.
        home.SearchFilter.Statuses[0].IsSelected = true;
        // This untick has no effect, as the ticks asserted below show.
        home.SearchFilter.Statuses[0].IsSelected = false;
        // With no status chosen, b2 ("Red pickup") comes back; b3 still fails the text.
        Assert.Equal(["b1", "b2"], Shown());
        Assert.Equal([true, false, false], home.SearchFilter.Statuses.Select(s => s.IsSelected));
        // Three refreshes are expected after the Active tick, the search text, the "All" tick and
        // the untick attempt.
        Assert.Equal(3, host.Refreshes);

        // A BOLO the service drops leaves the list.
        bolos.RemoveKey("b1");
        // RemoveKey pushes a removal through Connect; b2 still passes the "red" text with no
        // status chosen.
        Assert.Equal(["b2"], Shown());
    }
}
