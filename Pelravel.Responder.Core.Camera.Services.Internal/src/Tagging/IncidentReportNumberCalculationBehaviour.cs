/*
 * Activate keeps the field's root node and subscribes to the availability service, then makes one
 * attempt with the activation context. Later attempts come from the event and run inside the root
 * node's Edit, which supplies the update context. Deactivate removes the subscription.
 */
using System;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.Camera.Services.Internal.Services.Tagging;

/// <summary>
/// A calculation behavior that updates the node value if current incident changes and the value of this node is not set
/// </summary>
public class IncidentReportNumberCalculationBehaviour : BaseCalculationBehaviour
{
    private readonly ICadAvailabilityService _availabilityService;

    /// <summary>
    /// Stays null when the root is not an IInternalRootNode, and then availability events change
    /// nothing.
    /// </summary>
    private IInternalRootNode? _rootNode;

    //----------------------------------------------------------------------------------------------------------------
    // Constructors
    //----------------------------------------------------------------------------------------------------------------

    public IncidentReportNumberCalculationBehaviour(ICadAvailabilityService availabilityService)
    {
        _availabilityService = availabilityService;
    }
    
    //----------------------------------------------------------------------------------------------------------------
    // Methods
    //----------------------------------------------------------------------------------------------------------------

    public override void Activate(IInternalPrimitiveField node, IFormUpdateContext context)
    {
        base.Activate(node, context);

        _rootNode = Node.RootNode as IInternalRootNode;
        _availabilityService.CurrentIncidentAvailabilityChanged += OnCurrentIncidentAvailabilityChanged;

        // A report number that is already known at activation is applied now, without waiting for
        // an event.
        TrySetValue(context);
    }

    public override void Deactivate()
    {
        // Without this the service keeps a reference to the behaviour and keeps invoking it after
        // deactivation.
        _availabilityService.CurrentIncidentAvailabilityChanged -= OnCurrentIncidentAvailabilityChanged;

        base.Deactivate();
    }

    private void OnCurrentIncidentAvailabilityChanged(object? sender, EventArgs e)
    {
        // The event carries no update context, so Edit provides one to TrySetValue.
        _rootNode?.Edit(TrySetValue);
    }

    private void TrySetValue(IFormUpdateContext context)
    {
        // Both checks run on every attempt, so any existing value is never overwritten.
        if (!string.IsNullOrEmpty(_availabilityService.FirstCaseNumber) && !Node.IsPopulated)
        {
            Node.SetValueFromCalculation(_availabilityService.FirstCaseNumber, context);
        }
    }
}
