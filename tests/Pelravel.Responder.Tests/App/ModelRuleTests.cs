/*
 * Table-driven checks of mapping and extension methods on the CAD and search models, each called
 * directly on a constructed or faked input. The cases cover premise hazard priority, incident
 * relationship, the short incident number, the booked-on unit status, search highlight alert
 * levels, and height splitting.
 */
using Pelravel.Responder.App.Services.Cad.Extensions;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Models.Hazards;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using V2PremiseHazardPriorityType = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.V2PremiseHazardPriorityType;
using Xunit;

namespace Pelravel.Responder.Tests.App;

/// <summary>
/// The rules that the CAD and search models of App.Services carry themselves.
/// </summary>
public class ModelRuleTests
{
    /// <summary>
    /// Unset, Low, Medium and a null priority all collapse to Normal.
    /// </summary>
    [Theory]
    [InlineData(V2PremiseHazardPriorityType.Unset, CadPremiseHazardPriority.Normal)]
    [InlineData(V2PremiseHazardPriorityType.Low, CadPremiseHazardPriority.Normal)]
    [InlineData(V2PremiseHazardPriorityType.Medium, CadPremiseHazardPriority.Normal)]
    [InlineData(V2PremiseHazardPriorityType.High, CadPremiseHazardPriority.High)]
    [InlineData(V2PremiseHazardPriorityType.Critical, CadPremiseHazardPriority.Critical)]
    [InlineData(null, CadPremiseHazardPriority.Normal)]
    public void A_hazard_keeps_its_own_level_only_when_high_or_critical(V2PremiseHazardPriorityType? priority, CadPremiseHazardPriority expected)
    {
        // The extension method is called on the nullable enum, so null is a valid input.
        Assert.Equal(expected, priority.ToCadPremiseHazardPriority());
    }

    [Theory]
    [InlineData(CadIncidentRelationship.MyCurrent, true)]
    [InlineData(CadIncidentRelationship.MyStacked, true)]
    [InlineData(CadIncidentRelationship.Other, false)]
    public void Only_the_units_current_and_stacked_incidents_count_as_its_own(CadIncidentRelationship relationship, bool expected)
    {
        // The fake answers Relationship with the given value, which is all that IsCurrentOrStacked
        // reads in this test.
        Assert.Equal(expected, Fake.Of<ICadIncident>(null, ("Relationship", relationship)).IsCurrentOrStacked());
    }

    [Theory]
    [InlineData("AB123456", "#3456")]
    [InlineData("1234", "#1234")]
    [InlineData(null, "#")]
    public void The_short_incident_number_keeps_the_last_four_characters(string? number, string expected)
    {
        // "AB123456" ends in "3456". "1234" is kept whole at exactly four characters, and a null
        // number gives only "#".
        Assert.Equal(expected, Fake.Of<ICadIncident>(null, ("IncidentNumber", number)).GetShortIncidentNumber());
    }

    [Fact]
    public void The_booked_on_status_comes_from_the_dispatch_unit_and_the_saved_monitor_areas()
    {
        var areas = new List<string?> { "north" };
        var unit = new Unit
        {
            Key = "u-1", CallSign = "1A12", AssignedIncident = new IncidentHandle { Key = "i-9" },
            FleetAssignment = new BaseUnitHandle { Key = "car-3" },
            JurisdictionalAssignment = new JurisdictionalAssignment { AreaKeys = ["a"], SectorKeys = ["s"], BeatKeys = ["b"] },
        };

        // The ! is needed because the method returns a nullable status, as the null case below
        // shows.
        var status = unit.ToBookedOnUnitStatus(areas)!;

        Assert.Equal(("u-1", "1A12", "i-9", "car-3"), (status.Key, status.UnitNumber, status.AssignedIncidentKey, status.VehicleId));
        // Each key list is mapped separately: area keys to CoverageAreaId, sector keys to Sector,
        // and beat keys to Beat.
        Assert.Equal(["a"], status.CoverageAreaId);
        Assert.Equal(["s"], status.Sector);
        Assert.Equal(["b"], status.Beat);
        // Assert.Same shows the monitor area list instance is passed through, not rebuilt.
        Assert.Same(areas, status.MonitorAreas);
        // A null unit gives a null status.
        Assert.Null(((Unit)null!).ToBookedOnUnitStatus(areas));
    }

    [Theory]
    [InlineData(HighlightLevel.Critical, SearchAlertLevel.High)]
    [InlineData(HighlightLevel.High, SearchAlertLevel.Low)]
    [InlineData(HighlightLevel.Medium, SearchAlertLevel.Low)]
    [InlineData(HighlightLevel.Low, SearchAlertLevel.None)]
    public void A_response_highlight_raises_an_alert_by_its_level(HighlightLevel level, SearchAlertLevel expected)
    {
        // Critical becomes High, High and Medium become Low, and Low becomes None.
        Assert.Equal(expected, new ResponseHighlight(level).AlertLevel);
    }

    [Fact]
    public void A_height_splits_into_feet_and_inches_from_either_unit()
    {
        // 70 inches gives 60 for 5 feet plus 10 inches. 5.5 feet gives 5 feet plus 0.5 × 12 = 6
        // inches.
        Assert.Equal((5, 10), new Height(70, Height.Unit.Inches).SeparateFeetAndInches());
        Assert.Equal((5, 6), new Height(5.5, Height.Unit.Feet).SeparateFeetAndInches());
    }
}
