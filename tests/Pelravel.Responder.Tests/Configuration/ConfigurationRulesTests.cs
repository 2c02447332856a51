/*
 * Checks rules derived from configuration models rather than read straight from JSON: the FormInfo
 * computed for the spec's single form, which MasterEntity values count as master-index entities,
 * the variant helpers of measurement and age field types, and how CodeTable looks up codes. The
 * form comes from AgencySpecTests.ReadSpec, so these expectations change with the same spec text;
 * the code table is built here.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info.Incident;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Xunit;

namespace Pelravel.Responder.Tests.Configuration;

public class ConfigurationRulesTests
{
    [Fact]
    public void FormInfo_FollowsTheWorkflowAndIncidentType_AndForcedReadOnlyTurnsCreationOff()
    {
        var form = Assert.Single(AgencySpecTests.ReadSpec().Forms);

        var info = form.FormInfo;
        // The spec's workflow is a complete workflow with an online submit, as AgencySpecTests
        // asserts, and these two flags are expected to follow it.
        Assert.True(info.IsCompletableOnClient);
        Assert.True(info.IsSubmittableOnClient);
        Assert.Equal(IssueType.PrintedTicket, info.IssueType);
        // The spec's main section holds a rich-text field.
        Assert.True(info.IsRichTextPresent);
        Assert.True(info.IsCreatableOnTimeline);
        Assert.Equal(CompletenessStage.All, info.BlockedStagesForIncompleteEntitySearch);
        Assert.Equal(IncidentKeyType.DocumentId, info.IncidentInfo.KeyType);

        // The same form with forceReadOnly set: it turns off completion and creation on the
        // timeline. The timeline view type and the incident priority still come from the form.
        var readOnly = new FormInfo(form, forceReadOnly: true);
        Assert.True(readOnly.IsReadOnly);
        Assert.False(readOnly.IsCompletableOnClient);
        Assert.False(readOnly.IsCreatableOnTimeline);
        Assert.Equal(TimelineViewType.CallForService, readOnly.TimelineViewType);
        Assert.Equal(2, readOnly.IncidentInfo.Priority);
    }

    [Fact]
    public void MasterIndex_HoldsPeopleVehiclesOrganizationsPropertyAndLocations()
    {
        Assert.All([MasterEntity.Person, MasterEntity.Vehicle, MasterEntity.Organization, MasterEntity.Property, MasterEntity.Location],
            entity => Assert.True(entity.IsMasterIndexEntity()));
        Assert.All([MasterEntity.Incident, MasterEntity.Narrative, MasterEntity.Note],
            entity => Assert.False(entity.IsMasterIndexEntity()));
        // The extension also accepts a null MasterEntity and returns false for it.
        Assert.False(((MasterEntity?)null).IsMasterIndexEntity());
    }

    [Fact]
    public void Variants_SortMeasurementsIntoHeightOrWeight_AndAgesIntoRanges()
    {
        Assert.True(MeasurementFieldTypeVariant.HeightInInchesExact.IsHeightVariant());
        // An exact height is a height variant but not a range.
        Assert.False(MeasurementFieldTypeVariant.HeightInInchesExact.IsRangeVariant());
        Assert.True(MeasurementFieldTypeVariant.WeightInPoundsExact.IsWeightVariant());
        Assert.True(MeasurementFieldTypeVariant.WeightInPoundsRange.IsRangeVariant());

        Assert.True(AgeFieldTypeVariant.Range.IsRangeVariant());
        Assert.True(AgeFieldTypeVariant.IbrRange.IsRangeVariant());
        // P1Ibr is a P1 variant but not a range, while both Range and IbrRange are ranges.
        Assert.False(AgeFieldTypeVariant.P1Ibr.IsRangeVariant());
        Assert.True(AgeFieldTypeVariant.P1Ibr.IsP1Variant());
    }

    [Fact]
    public void CodeTable_FindsCodesByPropertyOrAttribute_PreferringValidOnes()
    {
        // Codes 7 and 8 share the code "JD". Code 7 has an end date in 2000, and code 9 has an
        // "isActive" attribute of "false"; only code 8 has a CadId and the "uuid" attribute.
        var table = new CodeTable
        {
            Name = "personnel",
            Codes =
            [
                new Code { Id = "7", Code1 = "JD", Description = "Doe, Jane", EndDate = "2000-01-01T00:00:00Z" },
                new Code { Id = "8", CadId = "C8", Code1 = "JD", Description = "Doe, John", Attributes = [new CodeAttribute { Name = "uuid", Value = "u-8" }] },
                new Code { Id = "9", Code1 = "AB", Attributes = [new CodeAttribute { Name = "isActive", Value = "false" }] },
            ]
        };

        // Of the two "JD" codes, 8 is returned: it has no end date, while 7 ended in 2000.
        Assert.Equal("8", table.GetCode("code", "JD").Id);
        // A leading "@" makes the first argument an attribute name, so this matches the "uuid"
        // attribute rather than a property.
        Assert.Equal("8", table.GetCode("@uuid", "u-8").Id);
        Assert.Equal("8", table.GetCode("cadId", "C8").Id);
        // The property match is case-sensitive: "jd" finds nothing though "JD" exists.
        Assert.Null(table.GetCode("code", "jd"));
        // The loading fallbacks go further. They find code 7 from its description in another case,
        // even though 7 has ended.
        Assert.Equal("7", table.GetCodeWithLoadingFallbacks("doe, jane").Id);
        // Only 8 counts as valid: 7 is past its end date and 9 is marked inactive by its
        // attribute.
        Assert.Equal(["8"], table.GetValidCodesOnly().Select(x => x.Id));
    }
}
