/*
 * Keeps a cached list of codes for a dependent choice field, computed from the active plan and the
 * current area selection, and returns it through EvaluateCodes. Activate stores the dependent
 * field, finds the named area field among the root node's children, subscribes to its value
 * changes and computes the first list. Each area change recomputes the list. Each recomputation
 * replaces the cache, optionally prunes dependent values that are no longer in it, and then raises
 * the change notifications. Derived filters choose which jurisdictions count and which of their
 * keys is compared, and may call UpdateFilteredCodes from their own triggers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.App.Services.Internal.Cad.Extensions;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Filters;

/// <summary>
/// Provides a base implementation for filtering codes in an <see cref="ICodeField"/>
/// based on selections made in an associated area <see cref="ICodeField"/> and the available codes
/// defined in the that jurisdiction in an <see cref="ActivePlan"/>.
/// </summary>
/// <remarks>
/// Derived classes must implement <see cref="IsValidJurisdiction"/> to determine if an item
/// is valid in an active plan's <see cref="Jurisdiction" />. For example, a filter for a site code would need to define logic
/// to return true when the item's jurisdiction's sector is not empty.
///
/// Additionally derived classes must implement <see cref="GetKey"/> to return the property of the jurisdiction to
/// use. For example, a beat filter would define the derived filter to return the <see cref="Jurisdiction.BeatKey"/> from
/// this function.
/// </remarks>
/// <typeparam name="TAreaField">The type of the field used to select the area. Must implement <see cref="IChoiceFieldShared"/> and <see cref="IInternalPrimitiveField"/>.</typeparam>
public abstract class BaseActivePlanDependentFilter<TAreaField> : BaseDependentChoiceFilter, IActivePlanDependentFilter
    where TAreaField : class, IChoiceFieldShared, IInternalPrimitiveField
{
    /// <summary>
    /// Source of the jurisdictions passed to GetValidJurisdictionCodes on every recalculation.
    /// </summary>
    private readonly ActivePlan _activePlan;
    private readonly string _areaFieldName;
    private readonly bool _clearInvalidValues;

    /// <summary>
    /// Set by Activate even when no area field is found; null before that.
    /// </summary>
    private ICodeField? _dependentField;
    private TAreaField? _areaField;

    /// <summary>
    /// Starts as an empty list, so a filter that was never recalculated, for example because the
    /// area field was not found, offers no codes rather than null.
    /// </summary>
    private ICollection<Code> _filteredCodes;

    /// <summary>
    /// Determines whether the specified jurisdiction is valid for filtering by this instance.
    /// </summary>
    /// <param name="jurisdiction">The jurisdiction to evaluate for validity.</param>
    /// <returns>true if the jurisdiction is valid; otherwise, false.</returns>
    protected abstract bool IsValidJurisdiction(Jurisdiction jurisdiction);

    /// <summary>
    /// When implemented in a derived class, retrieves a unique key that represents the specified
    /// jurisdiction.
    /// </summary>
    /// <param name="jurisdiction">The jurisdiction for which to obtain the key. Cannot be null.</param>
    /// <returns>A string containing the unique key associated with the specified jurisdiction.</returns>
    protected abstract string GetKey(Jurisdiction jurisdiction);
    
    /// <summary>
    /// Initializes a new instance of the <see cref="BaseActivePlanDependentFilter{TAreaField}"/> class.
    /// </summary>
    /// <param name="activePlan">The active plan containing jurisdictions and their associated sectors and beats.</param>
    /// <param name="areaFieldName">The name of the field used to select the area.</param>
    /// <param name="clearInvalidValues">If true, clears values in the dependent field when they are no longer valid due to changes in filters. Defaults to true.</param>
    protected BaseActivePlanDependentFilter(ActivePlan activePlan, string areaFieldName, bool clearInvalidValues)
    {
        _activePlan = activePlan;
        _areaFieldName = areaFieldName;
        _clearInvalidValues = clearInvalidValues;
        _filteredCodes = new List<Code>();
    }
    
    /// <inheritdoc />
    public override void Activate(ICodeField dependentField, IFormUpdateContext context)
    {
        _dependentField = dependentField;
        
        // Without child fields no area field can be found, so the filter never subscribes or
        // computes and keeps offering the empty list.
        if (dependentField.RootNode is not IHasFieldChildren formElement)
        {
            return;
        }

        _areaField = formElement.Children
            .OfType<TAreaField>()
            .FirstOrDefault(x => x.Name == _areaFieldName);
        
        // A missing area field is not treated as an error; the filter simply stays empty.
        if (_areaField is not null)
        {
            _areaField.InternalValueChanged += AreaFieldOnValueChanged;
            // Computes the first list at once, so the dependent field is filtered before the user
            // changes anything.
            UpdateFilteredCodes(context);
        }
    }
    
    /// <inheritdoc/>
    public override void Deactivate()
    {
        // Only unsubscribes; the cached codes and the stored fields are left as they were.
        if (_areaField is not null)
        {
            _areaField.InternalValueChanged -= AreaFieldOnValueChanged;
        }
    }
    
    /// <inheritdoc/>
    protected override IEnumerable<Code> EvaluateCodes()
    {
        // Returns the cached list as it is; the list is recomputed only in UpdateFilteredCodes.
        return _filteredCodes;
    }
    
    /// <summary>
    /// Calculates and sets the filtered codes based on the current state and context.
    /// </summary>
    /// <param name="context">The current form update context used to determine the filtered codes.</param>
    protected void UpdateFilteredCodes(IFormUpdateContext context)
    {
        // May be null, a single Id, several Ids or an empty list, depending on the area field's
        // type and value; GetValidJurisdictionCodes receives it unchanged.
        var areaValues = GetAreaValues();
        // The derived checks are passed as delegates, so one lookup serves both sectors and beats.
        var codes = _activePlan.GetValidJurisdictionCodes(
            _dependentField,
            areaValues,
            IsValidJurisdiction,
            GetKey
        );
        
        SetFilteredCodes(codes, context);
    }

    /// <summary>
    /// Multi-select is tested first. A multi-select with a null value and a single choice with no
    /// value both give null. A missing area field, or one of neither type, gives an empty list. For
    /// example, a single choice holding code "N1" gives ["N1"].
    /// </summary>
    private List<string>? GetAreaValues()
    {
        // Convert area values to a list of strings, handling different field types
        return _areaField switch
        {
            IMultiselectChoiceField multiField => multiField.Value?.Select(x => x.Id).ToList(),
            IChoiceField singleField => singleField.Value is not null ? new List<string> { singleField.Value.Id } : null,
            _ => new List<string>()
        };
    }
    
    private void AreaFieldOnValueChanged(IFormUpdateContext context)
    {
        UpdateFilteredCodes(context);
    }

    /// <summary>
    /// The order matters: the cache is replaced first so pruning compares against the new codes,
    /// and notifications go out last so handlers see both the new codes and the pruned value.
    /// </summary>
    private void SetFilteredCodes(ICollection<Code> newValue, IFormUpdateContext context)
    {
        _filteredCodes = newValue;
        if (_clearInvalidValues)
        {
            RefreshDependentFieldValues(context);
        }

        RaiseCodeChanges(context);
    }
    
    private void RefreshDependentFieldValues(IFormUpdateContext context)
    {
        // For a multi-select, keeps only the selected codes present in the new list, in their
        // current order, and writes the result back even when nothing was removed. For example,
        // selected [A, B] with filtered [B, C] becomes [B].
        if (_dependentField is IInternalDependentMultiselectChoiceField dependentMultiField && dependentMultiField.Value != null)
        {
            var newValues = dependentMultiField.Value.Where(x => _filteredCodes.Contains(x)).ToList();
            dependentMultiField.SetValueFromCalculation(newValues, context);
            return;
        }
        
        // For a single choice, the value is cleared to null only when it is missing from the new
        // list; a value that is still valid is left untouched, and a null value is skipped.
        if (_dependentField is IInternalDependentChoiceField dependentChoiceField && dependentChoiceField.Value is not null)
        {
            if (!_filteredCodes.Contains(dependentChoiceField.Value))
            {
                dependentChoiceField.SetValueFromCalculation(null, context);
            }
        }
    }
}
