/*
 * Drives the address field's dialog as a user would, over a test host whose GIS holds a fixed list
 * of addresses. The first test opens the dialog from the field, searches, picks a suggestion and
 * confirms. It then checks the field's value, its verified state, its map snapshot and the form's
 * JSON. It reopens the dialog and edits the address to show that verification and location are
 * dropped only on a real change. The second test adds a gis block to the spec and checks that the
 * search then shows the city and marks matches in both parts.
 */
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Xunit;

namespace Pelravel.Responder.Tests.DataModel;

/// <summary>
/// The address field as the program shows it: its dialog, opened from the field, with the search,
/// manual and map inputs the registration hands it, over the GIS of the test.
/// </summary>
public sealed class AddressFieldViewModelTests
{
    [Fact]
    public void The_address_field_takes_the_address_of_the_suggestion_the_user_picks_and_an_edit_drops_its_verification()
    {
        using var run = new DataModelViewModelTestHost();
        run.Gis.Addresses.Add(new("12 Main St", "Olympia", "WA", "98501", 47.04, -122.9));
        // Both addresses are in the same city, but only the first matches the search text typed
        // below.
        run.Gis.Addresses.Add(new("1200 Capitol Way", "Olympia", "WA", "98501", 47.03, -122.9));
        var (form, view) = run.OpenForm();
        var place = view.Field<AddressFieldViewModel>("place");

        place.ShowInputDialogCommand.Execute(null);
        var dialogs = run.Get<IDialogService>();
        var dialog = Assert.Single(dialogs.Region.OpenDialogs.OfType<AddressFieldDialogViewModel>());
        // The inputs come in this order and the search input is selected at first.
        Assert.Equal(["Search", "Map", "Manually"], dialog.Inputs.Select(i => i.Label));
        var search = Assert.IsType<AddressFieldSearchViewModel>(dialog.Inputs.Single(i => i.IsSelected));

        search.Street = "12 main";
        var suggestion = Assert.Single(search.Results);
        Assert.Equal("12 Main St, Olympia", suggestion.AddressMatch);
        search.SelectedResult = suggestion;
        // Picking a suggestion verifies the dialog's value before OK is pressed.
        Assert.True(dialog.Value.IsVerified);

        // OK closes the dialog and copies its value into the field.
        dialog.OkCommand.Execute(null);
        Assert.Empty(dialogs.Region.OpenDialogs);
        Assert.Equal("12 Main St", place.Value.StreetFullText);
        Assert.Equal("Olympia", place.Value.City);
        Assert.Equal(new GeoCoordinate(47.04, -122.9), place.Value.Location);
        Assert.True(place.IsVerified);
        Assert.True(place.ShowMapSnapshot);
        // In the form's JSON the field's street is written under place.street.
        Assert.Equal("12 Main St", (string?)form.ConvertToJson()["place"]?["street"]);

        // Opened again, the dialog holds the field's address; a change to it is no longer the
        // verified address, so its point goes too.
        place.ShowInputDialogCommand.Execute(null);
        dialog = Assert.Single(dialogs.Region.OpenDialogs.OfType<AddressFieldDialogViewModel>());
        Assert.Equal("12 Main St, Olympia, WA, 98501", dialog.Value.FullAddress);
        Assert.Equal("WA", dialog.Value.Jurisdiction);
        // Writing back the text it already holds is no change, so it stays verified.
        dialog.Value.City = "Olympia";
        Assert.True(dialog.Value.IsVerified);
        Assert.Equal(new GeoCoordinate(47.04, -122.9), dialog.Value.Location);
        // A different street drops verification and the point, as the field shows after OK.
        dialog.Value.StreetFullText = "14 Main St";
        dialog.OkCommand.Execute(null);
        Assert.Equal("14 Main St", place.Value.StreetFullText);
        Assert.Null(place.Value.Location);
        Assert.False(place.IsVerified);
        Assert.False(place.ShowMapSnapshot);
    }

    [Fact]
    public void The_search_shows_the_city_and_marks_it_in_the_suggestions_when_the_GIS_geocoder_takes_one()
    {
        // Inserts a gis block ahead of the forms array by text replacement; if the spec's text
        // differs, Replace does nothing and the city stays hidden.
        using var run = new DataModelViewModelTestHost(ViewModelSpecJson.Spec.Replace("\"forms\": [",
            "\"gis\": { \"dataSource\": \"utahGeocoder\", \"routing\": { \"sources\": [] }, \"mobileMapPackage\": " +
            "{ \"useBaseMap\": true, \"useLayers\": true, \"windowsPackagesDirectory\": \"maps\" } }, \"forms\": ["));
        run.Gis.Addresses.Add(new("12 Main St", "Olympia", "WA", "98501", 47.04, -122.9));
        var (_, view) = run.OpenForm();
        view.Field<AddressFieldViewModel>("place").ShowInputDialogCommand.Execute(null);
        var dialog = Assert.Single(run.Get<IDialogService>().Region.OpenDialogs.OfType<AddressFieldDialogViewModel>());
        var search = Assert.IsType<AddressFieldSearchViewModel>(dialog.Inputs.Single(i => i.IsSelected));

        search.Street = "12 main";
        search.City = "olympia";

        Assert.True(search.IsCityVisible);
        // Two highlights: one for the street match and one for the city match.
        Assert.Equal(2, Assert.Single(search.Results).Highlights.Count);
    }
}
