/*
 * Narrows the recipient choices to the codes listed for the workflow step currently chosen on the
 * same submission form. Activate finds the sibling step field by name, subscribes to its value
 * changes and applies its current value at once. Each change of step swaps the filtered code set
 * and drops selected recipients outside it. It then raises the three change events in a fixed
 * order. The exposed SelectedStep and HasCodes are what the recipients mode behaviour reads to
 * decide editability.
 */
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using System;
using System.Collections.Generic;
using System.Linq;
using Sprache;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Submission;

public class RecipientFilter : IDependentChoiceFilter
{
    private readonly WorkflowControl _workflowControl;
    private readonly RecipientCodeTable _codeTable;

    /// <summary>
    /// Starts as the whole table keyed by id and is reassigned on every step change; an empty
    /// dictionary means the step allows no recipients.
    /// </summary>
    private IReadOnlyDictionary<string, Code>? _filteredCodes;
    private IInternalChoiceField? _workflowField;
    private IInternalMultiselectChoiceField? _recipientField;
    private NextWorkflowStep? _selectedStep;
    
    public event InternalUpdateEvent<IFormUpdateContext>? SelectionChanged;
    public event EventHandler? FilteredCodesChanged;
    public event EventHandler<IFormUpdateContext>? InternalFilteredCodesChanged;

    public RecipientFilter(WorkflowControl workflowControl, RecipientCodeTable codeTable)
    {
        _workflowControl = workflowControl;
        _codeTable = codeTable;
        _filteredCodes = _codeTable.CodesById;
    }

    public IEnumerable<Code>? FilteredCodes => _filteredCodes?.Values;
    
    /// <summary>
    /// A null or empty set both give false.
    /// </summary>
    public bool HasCodes => _filteredCodes is { Count: > 0 };

    public NextWorkflowStep? SelectedStep => _selectedStep;

    public void Activate(ICodeField dependentField, IFormUpdateContext context)
    {
        // A dependent field that is not a multiselect choice field leaves this null, so step
        // changes still filter codes but never prune a selection.
        _recipientField = dependentField as IInternalMultiselectChoiceField;
        
        // Only a SubmissionForm root is searched; on any other root the step field stays null and
        // every code remains available.
        if (dependentField.RootNode is SubmissionForm form)
        {
            _workflowField = form.Children.OfType<IInternalChoiceField>()
                .FirstOrDefault(x => x.Name == SubmissionFormConfig.WorkflowName);
            
            if (_workflowField != null)
            {
                // The handler follows later edits, and the immediate call applies whatever step is
                // already selected.
                _workflowField.InternalValueChanged += WorkflowFieldOnValueChanged;
                UpdateSelectedStep(context);
            }
        }
    }

    public void Deactivate()
    {
        // Only the handler is removed; the field reference, selected step and filtered codes keep
        // their last values.
        if (_workflowField != null)
        {
            _workflowField.InternalValueChanged -= WorkflowFieldOnValueChanged;
        }
    }

    private void WorkflowFieldOnValueChanged(IFormUpdateContext context)
    {
        UpdateSelectedStep(context);
    }

    private void UpdateSelectedStep(IFormUpdateContext context)
    {
        if (_workflowField?.Value != null)
        {
            var stepId = _workflowField.Value.Id;
            // A step id with no matching step yields null, which is treated like no selection and
            // restores the full table.
            var step = _workflowControl.Steps.FirstOrDefault(x => x.StepId == stepId);
            UpdateSelectedStep(step, context);
        }
        else
        {
            UpdateSelectedStep(null, context);
        }
    } 
    
    private void UpdateSelectedStep(NextWorkflowStep? selectedStep, IFormUpdateContext context)
    {
        // Choosing the same step again, or null after null, changes nothing and raises no events.
        if (!Equals(_selectedStep, selectedStep))
        {
            _selectedStep = selectedStep;

            if (_selectedStep == null)
            {
                _filteredCodes = _codeTable.CodesById;
            }
            else if (!_codeTable.CodesByStepId.TryGetValue(_selectedStep.StepId, out _filteredCodes))
            {
                _filteredCodes = new Dictionary<string, Code>();
            }
            
            // Pruning comes first so listeners see a recipient value that already fits the new
            // set.
            EnsureCorrectCodes(context);
            SelectionChanged?.Invoke(context);
            // This event is deferred through the context until after the update, while the other
            // two fire straight away.
            context.FireEventPostUpdate(FilteredCodesChanged, this);
            InternalFilteredCodesChanged?.Invoke(this, context);
        }
    }
    
    private void EnsureCorrectCodes(IFormUpdateContext context)
    {
        if (_recipientField?.Value != null)
        {
            // For example, with recipients A and B selected and the new step allowing only B, the
            // value becomes just B; it is written even when nothing was removed.
            var correctCodes = _recipientField.Value.Where(x => _filteredCodes!.ContainsKey(x.Id)).ToList();
            _recipientField.SetValueFromCalculation(correctCodes, context);
        }
    }
}
