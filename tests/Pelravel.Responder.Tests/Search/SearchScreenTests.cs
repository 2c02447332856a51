using System.Collections.ObjectModel;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using DynamicData;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.App.Services.Search;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.ViewModels.Search.Properties;
using Pelravel.Responder.App.ViewModels.Search.Searching;
using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchHistory;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput.Base;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults.Responses;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults.SearchDatabase;
using Pelravel.Responder.App.ViewModels.Search.SignOut;
using Pelravel.Responder.Core.Configuration.Internal.Spec;
using Pelravel.Responder.Core.Configuration.Models;
using Pelravel.Responder.Core.Configuration.Models.Agency;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Presence;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Core.Preferences.ViewModels.LightDarkMode;
using Pelravel.Responder.Infrastructure.Platform.Notifications;
using Pelravel.Responder.Infrastructure.Util.Json;
using Pelravel.Responder.Infrastructure.ViewModels.Audio;
using Pelravel.Responder.Infrastructure.ViewModels.Clipboard;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using Pelravel.Responder.Tests.App;
using Pelravel.Responder.Tests.DataModel;
using Pelravel.Responder.Tests.ViewModels;
using Xunit;

namespace Pelravel.Responder.Tests.Search;

/// <summary>
/// The search screens as AddSearchViewModelComponents registers them, over the search services and
/// the gateway of SearchTestHost, on the view-model infrastructure of ViewModelTestHost. What WPF
/// hands in (collection views, clipboard, dialogs, sound) stands in a fake. The agency's spec asks for
/// the surname, gives the vehicle search the person search's form, and searches for a person from a
/// driver licence with a form that takes the surname from the licence.
/// </summary>
public class SearchScreenTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("pelravel-search-screens-").FullName;

    private SearchTestHost Host(SearchTestHost.SearchGateway gateway)
    {
        var spec = JObject.Parse(SearchSpecJson.Spec);
        spec["searchInputForms"]![0]!["fields"]![0]!["validation"] = JArray.Parse("""
            [{ "condition": { "type": "empty", "path": "." }, "message": "Give the surname", "severity": "incomplete", "blocksOnly": ["complete"] }]
            """);
        var vehicleSearch = spec["searchInputForms"]![0]!.DeepClone();
        vehicleSearch["name"] = "vehicleSearch";
        var barcodeSearch = spec["searchInputForms"]![0]!.DeepClone();
        barcodeSearch["name"] = "personBarcodeSearch";
        barcodeSearch["fields"]![0]!["entityBinding"] = JObject.Parse("""{ "fieldPath": "$.lastName" }""");
        ((JArray)spec["searchInputForms"]!).Merge(new JArray(vehicleSearch, barcodeSearch));
        spec["searches"]!["person"]!["barcodeSearchInputForm"] = "personBarcodeSearch";
        spec["barcodes"] = JObject.Parse(FormSpecJson.Spec)["barcodes"];
        var specRoot = new SpecRoot(spec.ToObject<SpecDto>(JsonSerializer.Create(NewtonsoftSerializerSettings.DefaultSettings()))!);
        return new SearchTestHost(_root, gateway, configure: services => services
            .AddViewModelInfrastructureComponents()
            .AddDataModelViewModelComponents()
            .AddSearchViewModelComponents()
            .AddSingleton<IUiDispatchService, ViewModelTestHost.InlineDispatchService>()
            .AddSingleton(ViewModelTestHost.Unused<IClipboardManager>())
            .AddSingleton(ViewModelTestHost.Unused<INativeDialogService>())
            .AddSingleton(ViewModelTestHost.Unused<IAudioService>())
            .AddSingleton(ViewModelTestHost.Unused<INotificationService>())
            .AddSingleton(Fake.Of<ICollectionViewManager>(null, ("GetDefaultView", (Func<object?[], object?>)(_ =>
                Fake.Of<ICollectionView>(null, ("SortDescriptions", new ObservableCollection<SortDescription>()),
                    ("GroupDescriptions", new ObservableCollection<PropertyGroupDescription>()))))))
            .AddSingleton(Fake.Of<IPresenceService>())
            .AddSingleton(Fake.Of<ILightDarkModeViewModel>())
            .AddSingleton(Fake.Of<IUserPreferencesService>(null, ("GetUserPreferences", Fake.Of<IPreferences>())))
            .Replace(ServiceDescriptor.Singleton(Fake.Of<ISpecService>(null, ("AvailableSpec", specRoot), ("GetSpecAsync", Task.FromResult<ISpecRoot>(specRoot))))));
    }

    /// <summary>
    /// Opens search as its menu item does, in the main region, after sign-in: the search home, with
    /// the person form selected, which selecting activates for editing as its tab does.
    /// </summary>
    private static async Task<SearchHomeViewModel> OpenSearchAsync(SearchTestHost host)
    {
        await host.SignInAsync();
        var navigation = host.Get<INavigationService>();
        navigation.RegionCollection.AddRetainingRegionByName("MainRegion");
        await navigation.NavigateAsync<SearchMainViewModel>("MainRegion");
        var home = (SearchHomeViewModel)navigation.RegionCollection["SearchRegion"]!.Current!;
        PersonForm(home).IsSelected = true;
        return home;
    }

    private static BaseSearchInputFormViewModel PersonForm(SearchHomeViewModel home) =>
        (BaseSearchInputFormViewModel)home.SearchInput.SelectedForm!.SearchInputForm;

    private static TextFieldViewModel Surname(SearchHomeViewModel home) =>
        PersonForm(home).Fields.OfType<TextFieldViewModel>().Single(f => f.Field.Name == "surname");

    /// <summary>
    /// Submits the selected form and waits for the search service to hold that many searches; the
    /// region the search input is in then shows the search's results.
    /// </summary>
    private static async Task<SearchViewModel> SubmitAsync(SearchTestHost host, ISearchInputViewModel input, int searches)
    {
        var submitted = host.Get<ISearchService>().ConnectToSearchChanges().ToCollection()
            .Where(all => all.Count == searches).FirstAsync().ToTask();
        input.SelectedForm!.SubmitCommand.Execute(null);
        await SearchTestHost.WithinAsync(submitted);
        return Assert.IsType<SearchViewModel>(host.Get<INavigationService>().RegionCollection[((SearchInputViewModel)input).Info.RegionName]!.Current);
    }

    /// <summary>
    /// The person form sends what is entered in it; the results page then shows, by database, the
    /// answer the server distributes: the text response with its highlight before the result's
    /// card, whose top alert, like the search's, is its highest.
    /// </summary>
    [Fact]
    public async Task The_search_input_sends_the_entered_fields_and_the_results_list_the_answers_with_their_alerts()
    {
        var gateway = new SearchTestHost.SearchGateway()
            .Reply(SearchTests.QueryPath, SearchTests.Query("q-1", SearchTests.National))
            .Reply(SearchTests.ResponsePath, SearchTests.Response);
        await using var host = Host(gateway);
        var home = await OpenSearchAsync(host);

        Surname(home).Value = "DOE";
        var results = await SubmitAsync(host, home.SearchInput, 1);

        var content = gateway.Sent(SearchTests.QueryPath)["content"]!;
        Assert.Equal(("DOE", "personSearch"), ((string?)content["surname"], (string?)content["header"]!["searchInputForm"]));
        Assert.Equal("Person search", results.Subtitle);
        // A fresh form waits for the next search.
        Assert.Null(Surname(home).Value);

        await host.DistributeAsync(SearchTests.ResponseChange);

        var items = results.Databases.DisplayItems.ToList();
        Assert.Equal([typeof(SearchDatabaseCategoryViewModel), typeof(SearchDatabaseViewModel)], items.Select(i => i.GetType()));
        Assert.True(((SearchDatabaseCategoryViewModel)items[0]).IsRms);
        var database = (SearchDatabaseViewModel)items[1];
        Assert.Equal(("National", SearchDatabaseState.Results), (database.DatabaseName, database.State));
        var response = Assert.IsType<CqSearchResponseViewModel>(Assert.Single(database.SearchResponses));
        var parts = response.SeparatedItems.ToList();
        Assert.Equal([typeof(TextResponseViewModel), typeof(SeparatorMenuItemViewModel), typeof(SearchResultSummaryCardViewModel)], parts.Select(p => p.GetType()));
        Assert.Equal(["ARMED"], ((TextResponseViewModel)parts[0]).Highlights!.Select(h => h.Text));
        var card = (SearchResultSummaryCardViewModel)parts[2];
        Assert.Equal(("JOHN DOE", SearchAlertLevel.High, "Wanted"), (card.Title, card.AlertSummary.AlertLevel, card.AlertSummary.PriorityAlertSummary));
        Assert.Equal((SearchAlertLevel.High, "Wanted", 3), (results.AlertSummary.AlertLevel, results.AlertSummary.PriorityAlertSummary, results.AlertSummary.NumOfPriorityAlerts));
    }

    /// <summary>
    /// A search without its required surname goes nowhere: the form's magic mode opens on the issue
    /// the form engine gives for it.
    /// </summary>
    [Fact]
    public async Task A_search_without_its_required_field_is_refused_with_the_forms_issue()
    {
        var gateway = new SearchTestHost.SearchGateway();
        await using var host = Host(gateway);
        var home = await OpenSearchAsync(host);

        home.SearchInput.SelectedForm!.SubmitCommand.Execute(null);

        var magicMode = PersonForm(home).MagicMode;
        Assert.True(magicMode.IsOpen);
        Assert.Equal(Surname(home).Field.Issues!.EffectiveIssues.Single().Message.Value, magicMode.FocusedIssue?.Label);
        Assert.DoesNotContain(gateway.Received, r => r.Path == SearchTests.QueryPath);
        Assert.Same(home, host.Get<INavigationService>().RegionCollection["SearchRegion"]!.Current);
    }

    /// <summary>
    /// Back on the search home, the history lists the search just made; opening it shows its
    /// results, and editing it fills the person form again, which sends the same search anew.
    /// </summary>
    [Fact]
    public async Task Search_history_lists_the_last_search_and_runs_it_again()
    {
        var gateway = new SearchTestHost.SearchGateway()
            .Reply(SearchTests.QueryPath, SearchTests.Query("q-1", SearchTests.National))
            .Reply(SearchTests.QueryPath, SearchTests.Query("q-2", SearchTests.National));
        await using var host = Host(gateway);
        var home = await OpenSearchAsync(host);
        Surname(home).Value = "DOE";
        var first = await SubmitAsync(host, home.SearchInput, 1);
        var region = host.Get<INavigationService>().RegionCollection["SearchRegion"]!;

        first.GoBackCommand.Execute(null);
        var item = (SearchHistoryItemViewModel)Assert.Single(home.SearchHistory.RecentSearches);
        Assert.Equal(("q-1", "Person search"), (item.Id, item.Summary));
        item.GoToSearchCommand.Execute(null);
        var shown = Assert.IsType<SearchViewModel>(region.Current);
        shown.GoToEditSearchCommand.Execute(null);

        Assert.Same(home, region.Current);
        Assert.Equal("DOE", Surname(home).Value);
        await SubmitAsync(host, home.SearchInput, 2);
        Assert.Equal(2, gateway.Received.Count(r => r.Path == SearchTests.QueryPath));
        Assert.Equal("DOE", (string?)gateway.Sent(SearchTests.QueryPath)["content"]!["surname"]);
    }

    /// <summary>
    /// The person form's state link field opens the sign-in dialog, which sends the password and
    /// closes once the server approves the link; from then on, the sign-out dialog notes that the
    /// link must be signed in to again.
    /// </summary>
    [Fact]
    public async Task State_link_signs_in_from_the_search_form_and_sign_out_then_notes_it()
    {
        var gateway = new SearchTestHost.SearchGateway()
            .Reply(SearchTests.LoginStatusPath, new { state = "NOT_APPROVED" }).Reply(SearchTests.LoginStatusPath, new { state = "APPROVED" })
            .Reply(SearchTests.LoginPath, new { state = "APPROVED" });
        await using var host = Host(gateway);
        var home = await OpenSearchAsync(host);
        var signOut = host.Services.GetServices<ISignOutAware>().OfType<StateLinkSignOutViewModel>().Single();
        Assert.Null(signOut.Message);

        PersonForm(home).Fields.OfType<StateLinkFieldViewModel>().Single().AuthenticateCommand.Execute(null);
        var dialogs = host.Get<IDialogService>();
        var dialog = Assert.IsType<StateLinkAuthenticationDialogViewModel>(dialogs.Region.CurrentDialog);
        var closed = new TaskCompletionSource();
        dialogs.Region.DialogClosed += (_, _) => closed.TrySetResult();
        ((ITextField)dialog.Form.FindNode("ContainerRecord/Password")!).SetValueFromEdit("secret");
        dialog.SubmitCommand.Execute(null);

        await closed.Task.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal("secret", (string?)gateway.Sent(SearchTests.LoginPath)["password"]);
        Assert.Equal(Resources.Search_StateLinkSignOutMessage, signOut.Message);
    }

    /// <summary>
    /// A scanned driver licence shows what it holds; searching the databases with it opens the
    /// person barcode form filled from the licence, which sends its surname.
    /// </summary>
    [Fact]
    public async Task A_scanned_licence_searches_the_databases_with_its_barcode_form()
    {
        var gateway = new SearchTestHost.SearchGateway().Reply(SearchTests.QueryPath, SearchTests.Query("q-1", SearchTests.National));
        await using var host = Host(gateway);
        await host.SignInAsync();
        var wizard = host.Get<INavigationService>().RegionCollection;

        host.Get<IUiContext>().NavigateEntityScanResultDialog(
            new EntityData("p-1", MasterEntity.Person, false, null), _ => { }, FormSpecJson.DriverLicenceBarcode);
        var scan = Assert.IsType<EntityBarcodeScanResultViewModel>(wizard["WizardDialogRegion"]!.Current);
        var licence = Assert.IsType<BarcodeDriversLicenseResultViewModel>(scan.Result);
        Assert.Equal(("JOHN QUINCY PUBLIC", "D1234567"), (licence.Title, licence.DisplayBarcode.LicenseNumber));
        scan.StartDatabaseSearchCommand.Execute(null);

        var query = Assert.IsType<SearchQueryViewModel>(wizard["WizardDialogRegion"]!.Current);
        var form = (BaseSearchInputFormViewModel)query.SearchInput.SelectedForm!.SearchInputForm;
        Assert.Equal(("personBarcodeSearch", "PUBLIC"), (form.Name, form.Fields.OfType<TextFieldViewModel>().Single(f => f.Field.Name == "surname").Value));
        form.IsSelected = true;
        await SubmitAsync(host, query.SearchInput, 1);

        var content = gateway.Sent(SearchTests.QueryPath)["content"]!;
        Assert.Equal(("PUBLIC", "personBarcodeSearch"), ((string?)content["surname"], (string?)content["header"]!["searchInputForm"]));
    }

    /// <summary>
    /// A scanned licence without its weight in pounds shows its weight range instead.
    /// </summary>
    [Fact]
    public async Task A_scanned_licence_without_its_weight_shows_its_weight_range()
    {
        await using var host = Host(new SearchTestHost.SearchGateway());
        await host.SignInAsync();

        host.Get<IUiContext>().NavigateEntityScanResultDialog(new EntityData("p-1", MasterEntity.Person, false, null), _ => { },
            FormSpecJson.DriverLicenceBarcode.Replace("DAW180", "DAW   "));
        var scan = (EntityBarcodeScanResultViewModel)host.Get<INavigationService>().RegionCollection["WizardDialogRegion"]!.Current!;

        Assert.Equal("4", ((BarcodeDriversLicenseResultViewModel)scan.Result!).Details.Last().Single(d => d.Label == Resources.Barcode_Weight).Value);
    }

    public void Dispose() => Directory.Delete(_root, true);
}
