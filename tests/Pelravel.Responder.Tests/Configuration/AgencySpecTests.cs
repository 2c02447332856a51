/*
 * Checks that the agency spec text in AgencySpecJson.Spec turns into the right concrete model
 * classes when read with NewtonsoftSerializerSettings.DefaultSettings(). Most tests read one
 * SpecDto through ReadSpec and use Assert.IsType to check the runtime type chosen for each
 * polymorphic node: sections, form fields, conditions, calculated values, workflow parts, field
 * types, search destinations and result summaries. ReadSpec is internal static because
 * ConfigurationRulesTests reads its form through it too. The last test stores the spec in the
 * object database of a StorageTestHost and reads it back. It checks that BaseSavedConfig gives the
 * spec back only for a matching format and a true flag.
 */
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Pelravel.Responder.Core.Configuration.Models.Agency;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Primitive;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Section;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Issue;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Issue.Serial;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Submit;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Destination;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Field.Primitive;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Section;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Concat;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Field.Compound;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Field.Primitive;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Infrastructure.Storage;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Util.Json;
using Pelravel.Responder.Tests.Storage;
using Xunit;

namespace Pelravel.Responder.Tests.Configuration;

public class AgencySpecTests
{
    /// <summary>Read as the gateway clients read it, with the settings they give Newtonsoft.</summary>
    internal static SpecDto ReadSpec() =>
        JsonConvert.DeserializeObject<SpecDto>(AgencySpecJson.Spec, NewtonsoftSerializerSettings.DefaultSettings())!;

    [Fact]
    public void AgencySpec_DeserialisesFormsWithTheirPolymorphicFieldTypes()
    {
        // Assert.Single both requires exactly one form and returns it, so a spec with no forms or
        // with two fails here before any later step runs.
        var form = Assert.Single(ReadSpec().Forms);

        // The section order in the spec matters: the first section must be a record section and
        // the last a list section, so reordering them breaks these two lines.
        var main = Assert.IsType<RecordFormSectionSpec>(form.Sections.First());
        var charges = Assert.IsType<ListFormSectionSpec>(form.Sections.Last());
        Assert.Equal(MasterEntity.Person, charges.MasterEntity);
        Assert.IsType<AddressFormFieldSpec>(Assert.Single(charges.FormFields));
        // Assert.Collection also checks the count, so the main section must hold exactly these six
        // fields in this order; the stored-spec test below and ConfigurationRulesTests also rely
        // on the sixth field, at index 5, being the vehicle list.
        Assert.Collection(main.FormFields,
            f => Assert.Equal("$.person.surname", Assert.IsType<TextFormFieldSpec>(f).EntityBinding!.FieldPath),
            f => Assert.IsType<HasCurrentCadIncidentConditionSpec>(Assert.IsType<ChoiceFormFieldSpec>(f).DynamicMode!.Single().ConditionSpec),
            f => Assert.Equal("$.vehicles", Assert.IsType<SumCalculatedValueSpec>(Assert.IsType<IntegerFormFieldSpec>(f).CalculatedValue).ListPath),
            f => Assert.Equal("$.ageMax", Assert.IsType<AgeFormFieldSpec>(f).DataBinding.MaxPath),
            f => Assert.IsType<RichTextFormFieldSpec>(f),
            f =>
            {
                // A list field carries its own nested FormFields; here index 0 is a dependent
                // choice keyed on the "make" field and index 1 is a measurement.
                var vehicles = Assert.IsType<ListFormFieldSpec>(f);
                Assert.Equal(MasterEntity.Vehicle, vehicles.MasterEntity);
                Assert.Equal("make", Assert.IsType<DependentChoiceFormFieldSpec>(vehicles.FormFields[0]).DependsOn);
                Assert.IsType<MeasurementFormFieldSpec>(vehicles.FormFields[1]);
            });

        // Validation is nullable, and Assert.Single requires exactly one rule; its condition must
        // be the permission condition set to Required.
        var rule = Assert.IsType<LinkQueriesToCadIncidentsPermissionConditionSpec>(Assert.Single(form.Validation!).ConditionSpec);
        Assert.Equal(LinkQueriesToCadIncidentsPermission.Required, rule.Permission);
        var workflow = Assert.IsType<CompleteWorkflowSpec>(form.Workflow);
        Assert.IsType<OnlineSubmitSpec>(workflow.Submit);
        // SerialNumber is nullable on the issue step; the pool must be a ChoosePool whose single
        // conditional pool type uses the current-CAD-incident condition.
        var pool = Assert.IsType<ChoosePool>(Assert.IsType<IssueTicketSpec>(workflow.Issue).SerialNumber!.Pool);
        Assert.IsType<HasCurrentCadIncidentConditionSpec>(Assert.Single(pool.ConditionalPoolTypes).Condition);
    }

    /// <summary>
    /// A mode's stage limit, a section's summary and the summary's own keys are optional: a spec
    /// that leaves them out reads like one that gives them as null.
    /// </summary>
    [Fact]
    public void AgencySpec_ReadsModesAndSectionsThatLeaveOutTheirOptionalKeys()
    {
        // Replace matches the exact characters, including spaces and case. If the spec text used
        // other spacing, nothing would be removed and this test would read the explicit nulls
        // instead of absent keys.
        var json = AgencySpecJson.Spec.Replace(", \"blocksOnly\": null", "").Replace(" \"summary\": null,", "");
        var form = Assert.Single(JsonConvert.DeserializeObject<SpecDto>(json, NewtonsoftSerializerSettings.DefaultSettings())!.Forms);

        var main = Assert.IsType<RecordFormSectionSpec>(form.Sections.First());
        // With the key gone, BlocksOnly still reads as null rather than failing or taking some
        // other default.
        Assert.Null(main.DefaultFormMode!.BlocksOnly);
        // An absent summary still yields a summary object, because Assert.Empty would throw on a
        // null list; its field list is empty.
        Assert.Empty(main.FormSectionSummary.SummaryFields);
        Assert.Null(Assert.IsType<ListFormSectionSpec>(form.Sections.Last()).DefaultItemMode.BlocksOnly);
        // These two reads use the plain JsonConvert defaults, not the gateway settings, so an
        // empty object gives an empty field list with either kind of settings.
        Assert.Empty(JsonConvert.DeserializeObject<ListSectionSummary>("{}")!.SummaryFields);
        Assert.Empty(JsonConvert.DeserializeObject<RecordSectionSummary>("{}")!.SummaryFields);
    }

    [Fact]
    public void AgencySpec_DeserialisesFieldTypesByTheirType()
    {
        var fieldTypes = ReadSpec().FieldTypes;

        // Comparing sequences checks both the count and the order: eight field types, in the order
        // the spec lists them. RichTextFieldTypeSpec is named with its full namespace to pick the
        // class in Shared.FieldTypes.
        Assert.Equal(
            [typeof(TextFieldTypeSpec), typeof(SimpleChoiceFieldTypeSpec), typeof(DependentChoiceFieldTypeSpec),
             typeof(IntegerFieldTypeSpec), typeof(AgeFieldTypeSpec), typeof(MeasurementFieldTypeSpec),
             typeof(Core.Configuration.Models.Shared.FieldTypes.RichTextFieldTypeSpec), typeof(AddressFieldTypeSpec)],
            fieldTypes.Select(x => x.GetType()));
        // These casts work by position, so they depend on the order asserted just above: index 4
        // is the age type and index 7 the address type.
        Assert.Equal(AgeFieldTypeVariant.Range, ((AgeFieldTypeSpec)fieldTypes[4]).Variant);
        Assert.Equal(AddressFieldTypeProximity.Here, ((AddressFieldTypeSpec)fieldTypes[7]).Proximity);
    }

    [Fact]
    public void AgencySpec_DeserialisesTheCommentFieldTypeAndTheDependentChoiceCondition_ThatTheirTypesName()
    {
        // Same settings as ReadSpec, so the "type" discriminator is resolved the same way as for a
        // whole spec.
        var settings = NewtonsoftSerializerSettings.DefaultSettings();

        // Reading straight to the interface type makes the settings pick the concrete class from
        // "type" alone, outside any spec.
        Assert.IsType<CommentFieldTypeSpec>(JsonConvert.DeserializeObject<IFieldTypeSpec>(
            """{ "type": "comment", "name": "remarks", "copyable": false }""", settings));
        // The relative path in dependsOnPath is kept as written, "../make", not resolved against
        // anything.
        Assert.Equal("../make", Assert.IsType<DependentChoiceConditionSpec>(JsonConvert.DeserializeObject<IConditionSpec>(
            """{ "type": "dependentChoice", "dependsOnPath": "../make" }""", settings)).DependsOnPath);
    }

    [Fact]
    public void AgencySpec_DeserialisesSearchInputsDestinationsAndResults()
    {
        var spec = ReadSpec();

        var input = Assert.Single(spec.SearchInputForms);
        Assert.IsType<TextSearchInputFieldSpec>(Assert.Single(input.Fields));
        // The destinations keep their order: an unconditional one first and a conditional one
        // last, whose condition is a populated check.
        Assert.IsType<AlwaysDestinationConfiguration>(input.Destinations.First());
        Assert.IsType<PopulatedConditionSpec>(Assert.IsType<WhenDestinationConfiguration>(input.Destinations.Last()).Condition);
        Assert.IsType<HasCurrentCadIncidentConditionSpec>(input.LinkToCurrentCadIncidentCondition);
        // Search destinations are read by index: RMS at 0 and CQ at 1. The CQ request types,
        // ["QW"], match the default PermittedCqRequestTypes of
        // ConfigurationTestHost.FakePermissions.
        Assert.Equal(MasterEntity.Person, Assert.IsType<RMSSearchDestination>(spec.SearchDestinations[0]).MasterEntity);
        Assert.Equal(["QW"], Assert.IsType<CQSearchDestination>(spec.SearchDestinations[1]).RequestTypes);

        var result = Assert.IsType<StandardSearchResultSpec>(Assert.Single(spec.SearchResults));
        Assert.IsType<RecordResultSectionSpec>(result.Sections.First());
        Assert.Equal(ResultMode.Hidden, Assert.IsType<ListResultSectionSpec>(result.Sections.Last()).ResultMode);
        Assert.IsType<TextSummaryFieldSpec>(result.Summary.Title);
        // The single subtitle is a compound field with one date field inside it; its display ends
        // with a separator component.
        var born = Assert.IsType<CompoundSearchResultSummaryFieldSpec>(Assert.Single(result.Summary.Subtitles));
        Assert.IsType<DateSummaryFieldSpec>(Assert.Single(born.SummaryFields));
        Assert.IsType<SeparatorConcatenateDisplayComponent>(born.Display.Components.Last());
    }

    [Fact]
    public async Task StoredSpec_IsReadBackInItsFormat_AndRefusedWhenStaleOrOfAnotherFormat()
    {
        // Each run gets a new uniquely named folder, removed in the finally block even if an
        // assertion fails.
        var root = Directory.CreateTempSubdirectory("pelravel-spec-").FullName;
        try
        {
            // The using declaration sits inside the try block, so the host is disposed when that
            // block ends, before finally deletes the folder beneath it.
            using var host = new StorageTestHost(root, "Aes");
            var database = host.Services.GetRequiredService<IObjectDatabase>();
            // Global storage is loaded first, as at program start, before anything is put in the
            // Global scope.
            await host.Manager.LoadGlobalStorageAsync();
            string[] path = ["Configuration", "Spec"];
            // Both entries hold the same spec and format "8.13.0"; they differ only in the last
            // flag, which decides whether GetConfig hands the spec back.
            await database.PutAsync(RepositoryScope.Global, path, "current", new BaseSavedConfig<SpecDto>(ReadSpec(), "8.13.0", true));
            await database.PutAsync(RepositoryScope.Global, path, "stale", new BaseSavedConfig<SpecDto>(ReadSpec(), "8.13.0", false));

            // Reading back through the database round-trips the polymorphic spec through storage.
            // The checks on field 0 and field 5 show the concrete types survive.
            var saved = await database.GetAsync<BaseSavedConfig<SpecDto>>(RepositoryScope.Global, path, "current");
            var form = Assert.Single(saved.GetConfig("8.13.0").Forms);
            var main = Assert.IsType<RecordFormSectionSpec>(form.Sections.First());
            Assert.Equal("$.person.surname", Assert.IsType<TextFormFieldSpec>(main.FormFields[0]).EntityBinding!.FieldPath);
            Assert.Equal(MasterEntity.Vehicle, Assert.IsType<ListFormFieldSpec>(main.FormFields[5]).MasterEntity);
            // A matching stored format is required: asking for "9.0.0" throws FormatException
            // instead of returning the spec.
            Assert.Throws<FormatException>(() => saved.GetConfig("9.0.0"));
            var stale = await database.GetAsync<BaseSavedConfig<SpecDto>>(RepositoryScope.Global, path, "stale");
            // The entry saved with false is refused even when the format matches.
            Assert.Throws<FormatException>(() => stale.GetConfig("8.13.0"));
        }
        finally
        {
            Directory.Delete(root, true);
        }
    }
}
