/*
 * Supplies the shared parts of dependent choice filters. FilteredCodes calls the derived
 * EvaluateCodes on every read, so it always reflects the filter's current state. Activate and
 * Deactivate do nothing by default; derived filters override them to attach and detach their
 * triggers. Derived filters call RaiseCodeChanges after their codes change. That method sends two
 * notifications: a public event without context and an internal one that carries the update
 * context.
 */
using System;
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Filters;

/// <summary>
/// Provides a base implementation for filtering form field values based on a specific field.
/// </summary>
public abstract class BaseDependentChoiceFilter : IDependentChoiceFilter
{
    #region IReadOnlyFilter
    
    /// <summary>
    /// Raised when the collection of filtered codes changes, either by the addition, removal, or replacement of code items.
    /// </summary>
    /// <remarks>Subscribe to this event to receive notifications whenever the set of filtered codes is updated.
    /// This can be useful for updating user interfaces or synchronizing related data in response to changes in the filtered
    /// codes.</remarks>
    public event EventHandler? FilteredCodesChanged;

    /// <summary>
    /// Occurs when the set of filtered codes has been changed internally within the form update context.
    /// </summary>
    public event EventHandler<IFormUpdateContext>? InternalFilteredCodesChanged;

    /// <summary>
    /// Gets the collection of filtered codes.
    /// </summary>
    public IEnumerable<Code> FilteredCodes => EvaluateCodes();

    #endregion
    
    #region IPlanDependentFilter

    /// <summary>
    /// Activates the form field with the specified update context to enable interactivity.
    /// </summary>
    /// <param name="dependentField">The code field that has a value dependent on this form</param>
    /// <param name="context">The context used to track changes.</param>
    public virtual void Activate(ICodeField dependentField, IFormUpdateContext context)
    {
        
    }

    /// <summary>
    /// Deactivates the form field, disabling user interaction and updates.
    /// </summary>
    public virtual void Deactivate()
    {
        
    }

    #endregion
    
    /// <summary>
    /// Evaluates and returns the collection of filtered <see cref="Code"/> items based on the current filtering
    /// criteria. Subclasses implement this method to define custom filtering logic for the set of available
    /// codes.
    /// </summary>
    /// <returns>A collection of <see cref="Code"/> items that satisfy the current filtering criteria. Returns an empty
    /// collection if no codes match the filters.</returns>
    protected abstract IEnumerable<Code> EvaluateCodes();
    
    /// <summary>
    /// Raises notifications that filtered codes have changed with the given context.
    /// </summary>
    /// <param name="context">The context to pass to the change event handlers.</param>
    protected void RaiseCodeChanges(IFormUpdateContext context)
    {
        // The public event is handed to the update context through FireEventPostUpdate instead of
        // being invoked here, so the context decides when it fires; the sender passed is this
        // filter.
        context.FireEventPostUpdate(FilteredCodesChanged, this);
        // The internal event is invoked directly and at once with the same context, so internal
        // listeners can react within the current update; with no subscribers it does nothing.
        InternalFilteredCodesChanged?.Invoke(this, context);
    }
}
