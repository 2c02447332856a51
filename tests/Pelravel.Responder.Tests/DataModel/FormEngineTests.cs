/*
 * Runs the form engine without view models, through DataModelTestHost. It checks JSON binding and
 * write-back, calculated and visibility expressions, required and range validation, filling a
 * person from a licence barcode, concatenated titles and the JSON path helpers. Fields are
 * addressed by section and field name, as in "main/surname".
 */
using Newtonsoft.Json.Linq;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Xunit;

namespace Pelravel.Responder.Tests.DataModel;

public class FormEngineTests
{
    [Fact]
    public async Task Form_BindsItsFieldsToJsonAndWritesBackWhatTheUserEnters()
    {
        await using var host = new DataModelTestHost();
        var form = host.CreateForm(data: JObject.Parse("""
            { "meta": { "id": "m-1" }, "surname": "Smith", "dob": "1990-01-01", "weight": 180,
              "vehicles": [{ "meta": { "id": "v-1" }, "load": 900 }, { "meta": { "id": "v-2" }, "load": 100 }] }
            """));

        var surname = form.Field<ITextField>("main/surname");
        Assert.Equal("Smith", surname.Value);
        // The display value adds the unit: the stored 180 shows as "180 lbs".
        Assert.Equal("180 lbs", form.Field<IPrimitiveField>("main/weight").ToDisplayValue());

        // SetValueFromEdit returns true when the entry is accepted.
        Assert.True(surname.SetValueFromEdit("Jones"));
        var json = form.ConvertToJson();

        // Only surname was edited; the other fields must be written back unchanged.
        Assert.Equal("Jones", (string?)json["surname"]);
        Assert.Equal("1990-01-01", (string?)json["dob"]);
        Assert.Equal(180, (int?)json["weight"]);
        Assert.Equal("m-1", (string?)json["meta"]?["id"]);
        // List items are saved in their loaded order.
        Assert.Equal([900, 100], json["vehicles"]!.Select(v => (int)v["load"]!));
        // totalLoad was not in the input; it is calculated as 900 + 100 = 1000 and written to the
        // JSON.
        Assert.Equal(1000, (int?)json["totalLoad"]);
    }

    [Fact]
    public async Task CalculationAndVisibilityExpressions_UpdateTheFieldsThatDependOnThem()
    {
        await using var host = new DataModelTestHost();
        var form = host.CreateForm();
        var alias = form.Field<IInternalField>("main/alias");
        // The alias starts hidden until the values its visibility depends on are set.
        Assert.False(alias.IsVisible);

        form.Field<ITextField>("main/surname").SetValueFromEdit("Smith");
        form.Field<IDateField>("main/dob").SetValueFromEdit("1990-06-16");

        Assert.True(alias.IsVisible);
        Assert.Equal("Smith", form.Field<ITextField>("main/displayName").Value);
        // The age is calculated from the date of birth as a double.
        Assert.Equal(33d, form.Field<IPrimitiveField<double?>>("main/age").Value);

        var vehicles = form.Field<IListField>("main/vehicles");
        vehicles.AddNewItem();
        vehicles.AddNewItem();
        // Only the first of the two new items gets a load, so the empty second item adds nothing
        // to the 300 total.
        vehicles.Contents.First().Children.OfType<IPrimitiveField>().Single().SetValueFromEdit("300");
        Assert.Equal(300d, form.Field<IPrimitiveField<double?>>("main/totalLoad").Value);

        // Clearing surname reverses both effects: the alias hides and the calculated display name
        // becomes null.
        form.Field<ITextField>("main/surname").SetValueFromEdit("");
        Assert.False(alias.IsVisible);
        Assert.Null(form.Field<ITextField>("main/displayName").Value);
    }

    [Fact]
    public async Task Validation_ReportsTheMissingRequiredFieldAndTheOutOfRangeValue()
    {
        await using var host = new DataModelTestHost();
        var form = host.CreateForm();
        var surname = form.Field<IInternalField>("main/surname");
        var weight = form.Field<IInternalPrimitiveField>("main/weight");

        Assert.Equal(IssueSource.IncompleteRequiredValue, Assert.Single(surname.Issues.EffectiveIssues).Source);
        // 600 is above the weight's maximum of 500 in this spec, so the issue is a field type
        // restriction.
        weight.SetValueFromEdit("600");

        Assert.Equal(IssueSource.FieldTypeRestriction, Assert.Single(weight.Issues.EffectiveIssues).Source);
        // Any open issue leaves the form incomplete.
        Assert.False(form.IsComplete);

        ((IPrimitiveField)surname).SetValueFromEdit("Smith");
        // Valid values clear both issues.
        weight.SetValueFromEdit("180");
        Assert.Empty(surname.Issues.EffectiveIssues);
        Assert.Empty(weight.Issues.EffectiveIssues);
    }

    [Fact]
    public async Task DriverLicenceBarcode_FillsAPersonEntity()
    {
        await using var host = new DataModelTestHost();
        var form = host.CreateForm();
        var parser = host.Get<IEntityBarcodeParsingService>();
        Assert.True(parser.IsBarcodeParsingSupported(Core.Configuration.Models.Shared.MasterEntity.Person));

        // Text that is not a barcode gives null rather than throwing.
        Assert.Null(parser.TryParseDriverLicense("not a barcode"));
        var licence = parser.TryParseDriverLicense(FormSpecJson.DriverLicenceBarcode);
        // The parsed licence's entity data is pushed into the subject entity field, which maps it
        // onto its child fields.
        form.Field<IEntitySink>("subject").SetEntityData(licence.GetEntityData()!);

        Assert.Equal("PUBLIC", form.Field<ITextField>("subject/lastName").Value);
        Assert.Equal("JOHN", form.Field<ITextField>("subject/firstName").Value);
        Assert.Equal(new DateOnly(1985, 6, 15), form.Field<IDateField>("subject/birthDate").Value);
        Assert.Equal("D1234567", form.Field<ITextField>("subject/licence").Value);
        // The licence number is also saved into the subject's JSON.
        Assert.Equal("D1234567", (string?)form.ConvertToJson()["subject"]?["licence"]);
    }

    [Fact]
    public async Task ConcatenatedTitle_MayShowOneFieldTwice()
    {
        // Replaces the timeline title's plain text with surname, " / " and surname. The replaced
        // text must match the spec exactly, or the spec is left unchanged and the test fails.
        await using var host = new DataModelTestHost(FormSpecJson.Spec.Replace(
            "\"titles\": { \"timeline\": { \"titleType\": \"text\", \"value\": \"Incident\" } },",
            "\"titles\": { \"timeline\": { \"titleType\": \"concatenate\", \"components\": [{ \"titleType\": \"fieldValue\", " +
            "\"path\": \"/main/surname\" }, { \"titleType\": \"text\", \"value\": \" / \" }, " +
            "{ \"titleType\": \"fieldValue\", \"path\": \"/main/surname\" }] } },"));
        var form = host.CreateForm(data: JObject.Parse("""{ "surname": "Smith" }"""));

        var title = host.Get<IFormTitleFactory>().CreateFormTitle(host.Spec.Forms["incident"].Titles.Timeline, form);

        // Both references to the same field are rendered.
        Assert.Equal("Smith / Smith", title.Value);
    }

    [Fact]
    public async Task JsonPaths_LoadTimesWithAnyOffsetAndSaveListsHoweverTheyAreHeld()
    {
        await using var host = new DataModelTestHost();
        var json = host.Get<IJsonPathUtils>();
        var root = new JObject();

        // The time's UTC offset is dropped and the clock time 13:45 is kept as written.
        Assert.Equal(new TimeOnly(13, 45), json.LoadTime(JObject.Parse("""{ "t": "13:45:00-07:00" }"""), "$.t"));
        // The strings are passed as a lazy filtered sequence, not a list, and are still saved as
        // an array.
        json.SaveStrings(root, "$.tags", new[] { "a", "b" }.Where(t => t != ""));
        // Index 1 is written before index 0, so the array is padded. Index 0 then becomes an
        // object that holds "name", while index 1 keeps its string.
        json.SaveString(root, "$.items[1]", "second");
        json.SaveString(root, "$.items[0].name", "first");

        Assert.Equal(["a", "b"], root["tags"]!.Select(t => (string)t!));
        Assert.Equal("first", (string?)root["items"]![0]!["name"]);
        Assert.Equal("second", (string?)root["items"]![1]);
    }
}
