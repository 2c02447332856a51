/*
 * Restricts sector choices to the sector keys of active-plan jurisdictions that the base filter
 * selects by area and that IsValidSector accepts. Unlike the beat filter it watches only the area
 * field, so it recalculates only on activation and on area changes.
 */
using Pelravel.Responder.App.Services.Internal.Cad.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Filters;

/// <summary>
/// Represents a filter that restricts sector choices for an <see cref="IChoiceField"/>
/// based on the current selections in an associated area field and the available sectors
/// defined in the specified <see cref="ActivePlan"/>.
/// </summary>
/// <typeparam name="TAreaFieldType">
/// The type of area field whose class type implements <see cref="IChoiceFieldShared"/> and <see cref="IInternalPrimitiveField"/>.
/// </typeparam>
public class ActivePlanDependentSectorFilter<TAreaFieldType> : BaseActivePlanDependentFilter<TAreaFieldType> where TAreaFieldType : class, IChoiceFieldShared, IInternalPrimitiveField
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ActivePlanDependentSectorFilter{TAreaFieldType}"/> class.
    /// </summary>
    /// <param name="activePlan">The active plan containing jurisdictions and their associated sectors and beats.</param>
    /// <param name="areaFieldName">The name of the field used to select the area.</param>
    /// <param name="clearInvalidValues">If true, clears values in the dependent field when they are no longer valid due to changes in filters. Defaults to true.</param>
    public ActivePlanDependentSectorFilter(ActivePlan activePlan, string areaFieldName, bool clearInvalidValues = true)
        : base(activePlan, areaFieldName, clearInvalidValues)
    {
        
    }
    
    /// <inheritdoc />
    protected override bool IsValidJurisdiction(Jurisdiction jurisdiction)
    {
        // Takes no form state, so validity depends only on the jurisdiction's own data.
        return jurisdiction.IsValidSector();
    }
    
    /// <inheritdoc />
    protected override string GetKey(Jurisdiction jurisdiction)
    {
        // The SectorKey returned here is what the plan lookup compares with code Ids; a beat
        // filter over the same plan uses BeatKey instead.
        return jurisdiction.SectorKey;
    }
}
