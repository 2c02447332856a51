/*
 * Opens the offence form through the view-model host and checks that the integer, choice and
 * multiselect field view models show stored values, write the user's entries to the engine field
 * and its JSON, show validation messages, offer only a code table's current codes and restore
 * choices when the saved JSON is reopened.
 */
using Newtonsoft.Json.Linq;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;
using Xunit;

namespace Pelravel.Responder.Tests.DataModel;

/// <summary>
/// The fields of a form as the program shows them: the view models the factories build over the
/// form engine's fields, on a spec made by the test.
/// </summary>
public sealed class FieldViewModelTests
{
    [Fact]
    public void A_field_shows_its_value_writes_the_users_entry_back_and_shows_its_validation_message()
    {
        using var run = new DataModelViewModelTestHost();
        var (form, view) = run.OpenForm(JObject.Parse("""{ "meta": { "id": "m-1" }, "age": 30 }"""));
        var age = view.Field<IntegerFieldViewModel>("age");

        Assert.Equal("30", age.Text);
        // The integer view model's Value is held as a double: 30 shows as the text "30" and the
        // value 30d.
        Assert.Equal(30d, age.Value);

        // Setting the text writes through to the engine field and into the form's JSON, where it
        // is saved as an integer.
        age.Text = "35";
        Assert.Equal(35d, age.Field.Value);
        Assert.Equal(35, (int?)form.ConvertToJson()["age"]);
        Assert.True(age.IsValid);

        // 150 is out of range: the field holds one issue and the view model shows that issue's
        // message.
        age.Text = "150";
        var issue = Assert.Single(age.Field.Issues!.EffectiveIssues);
        Assert.False(age.IsValid);
        Assert.Equal(issue.Message.Value, Assert.Single(age.ErrorInfo.VisibleIssues).Label);
        // The invalid entry stays in the box as typed.
        Assert.Equal("150", age.Text);
    }

    [Fact]
    public void A_choice_offers_the_codes_of_its_code_table_and_a_multiselect_keeps_the_chosen_ones()
    {
        using var run = new DataModelViewModelTestHost();
        var (form, view) = run.OpenForm();
        var race = view.Field<ChoiceFieldViewModel>("race");

        // The expired code of the table is not offered.
        Assert.Equal(["White", "Black", "Asian"], race.CodesCollectionView.Cast<CodeViewModel>().Select(c => c.PrimaryLabel));
        // Selecting a code view model sets the field to that code; "Black" is stored as its code
        // "B".
        race.Codes.Single(c => c.PrimaryLabel == "Black").IsSelected = true;
        Assert.Equal("B", race.Field.Value?.Code1);
        Assert.Equal("B", (string?)form.ConvertToJson()["race"]);

        var marks = view.Field<MultiselectChoiceFieldViewModel>("marks");
        Assert.Equal(["Scar", "Tattoo", "Piercing"], marks.CodesCollectionView.Cast<CodeViewModel>().Select(c => c.PrimaryLabel));
        marks.Codes.Single(c => c.PrimaryLabel == "Scar").IsSelected = true;
        marks.Codes.Single(c => c.PrimaryLabel == "Piercing").IsSelected = true;
        // The stored codes keep the order of selection: Scar then Piercing give "S", "P".
        Assert.Equal(["S", "P"], marks.Field.Value!.Select(c => c.Code1));
        Assert.Equal(["Scar", "Piercing"], marks.SelectedCodes.Select(c => c.PrimaryLabel));

        // The form opened again from what was saved shows the same codes chosen.
        var (_, reopened) = run.OpenForm(form.ConvertToJson());
        Assert.Equal(["Scar", "Piercing"], reopened.Field<MultiselectChoiceFieldViewModel>("marks").Codes.Where(c => c.IsSelected == true).Select(c => c.PrimaryLabel));
        Assert.Equal("Black", reopened.Field<ChoiceFieldViewModel>("race").Codes.Single(c => c.IsSelected == true).PrimaryLabel);
    }
}
