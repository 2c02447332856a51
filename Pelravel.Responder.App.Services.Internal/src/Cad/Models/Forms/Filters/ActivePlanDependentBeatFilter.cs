/*
 * Restricts beat choices to the keys of active-plan jurisdictions chosen by the area and sector
 * selections. It reuses the base filter's area handling and adds a second trigger. It finds the
 * named sector field beside the dependent field, subscribes to its value changes and recomputes
 * the filtered codes on each one, just as an area change does. Jurisdictions are accepted through
 * IsValidBeat with the current sector field, and their BeatKey supplies the key that is compared.
 * Deactivate removes both subscriptions.
 */
using System.Linq;
using Pelravel.Responder.App.Services.Internal.Cad.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Filters;

/// <summary>
/// Provides filtering functionality for beat choices based on an active plan and associated area and sector fields.
/// </summary>
/// <remarks>Use this filter to dynamically restrict the available beat choices in a form according to the selected
/// plan, area, and sector values. The filter listens for changes to the sector field and automatically updates the valid
/// beats when activated. This type is typically used in scenarios where beat selection depends on the current plan and
/// related form field values.</remarks>
/// <typeparam name="TAreaFieldType">The type of the field used to select the area. Must implement <see cref="IChoiceFieldShared"/> and <see cref="IInternalPrimitiveField"/>.</typeparam>
/// <typeparam name="TSectorFieldType">The type of the field used to select the sector. Must implement <see cref="IChoiceFieldShared"/> and <see cref="IInternalPrimitiveField"/>.</typeparam>
public class ActivePlanDependentBeatFilter<TAreaFieldType, TSectorFieldType> : BaseActivePlanDependentFilter<TAreaFieldType>
    where TAreaFieldType : class, IChoiceFieldShared, IInternalPrimitiveField
    where TSectorFieldType : class, IChoiceFieldShared, IInternalPrimitiveField
{
    /// <summary>
    /// Name matched against the root node's child fields during Activate to locate the sector
    /// field.
    /// </summary>
    private readonly string _sectorFieldName;
    /// <summary>
    /// Null until Activate finds a matching child, and stays null when no child of type
    /// TSectorFieldType has this name.
    /// </summary>
    private TSectorFieldType? _sectorField;

    /// <summary>
    /// Initializes a new instance of the <see cref="ActivePlanDependentBeatFilter{TAreaFieldType,TSectorFieldType}"/> class.
    /// </summary>
    /// <param name="activePlan">The active plan containing jurisdictions and their associated sectors and beats.</param>
    /// <param name="areaFieldName">The name of the field used to select the area.</param>
    /// <param name="sectorFieldName">The name of the field used to select the sector.</param>
    /// <param name="clearInvalidValues">If true, clears values in the dependent field when they are no longer valid due to changes in filters. Defaults to true.</param>
    public ActivePlanDependentBeatFilter(ActivePlan activePlan, string areaFieldName, string sectorFieldName, bool clearInvalidValues = true)
        : base(activePlan, areaFieldName, clearInvalidValues)
    {
        _sectorFieldName = sectorFieldName;
    }

    /// <inheritdoc/>
    public override void Activate(ICodeField dependentField, IFormUpdateContext context)
    {
        // Without a root node that exposes child fields there is no sector field to find, but the
        // base still records the dependent field.
        if (dependentField.RootNode is not IHasFieldChildren formElement)
        {
            base.Activate(dependentField, context);
            return;
        }

        // Only the first child of type TSectorFieldType with the given name is used.
        _sectorField = formElement.Children
            .OfType<TSectorFieldType>()
            .FirstOrDefault(x => x.Name == _sectorFieldName);
        
        if (_sectorField is not null)
        {
            _sectorField.InternalValueChanged += SectorFieldOnValueChanged;
        }

        // Runs after the sector lookup so that the base's first recalculation already passes the
        // found sector field to IsValidJurisdiction.
        base.Activate(dependentField, context);
    }
    
    /// <inheritdoc/>
    public override void Deactivate()
    {
        base.Deactivate();
        if (_sectorField is not null)
        {
            _sectorField.InternalValueChanged -= SectorFieldOnValueChanged;
        }
    }
    
    /// <inheritdoc/>
    protected override bool IsValidJurisdiction(Jurisdiction jurisdiction)
    {
        // Receives the sector field itself rather than its value, so each recalculation uses the
        // sector selection current at that moment.
        return jurisdiction.IsValidBeat(_sectorField);
    }
    
    /// <inheritdoc/>
    protected override string GetKey(Jurisdiction jurisdiction)
    {
        return jurisdiction.BeatKey;
    }
    
    /// <summary>
    /// A sector change reuses the same recalculation as an area change, so beat values that are no
    /// longer valid are cleared when clearing is enabled.
    /// </summary>
    private void SectorFieldOnValueChanged(IFormUpdateContext context)
    {
        UpdateFilteredCodes(context);
    }
}
