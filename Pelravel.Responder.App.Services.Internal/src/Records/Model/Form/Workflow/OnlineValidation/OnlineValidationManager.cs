/*
 * Tracks online (server) validation for one form, whether it is off, awaiting a request,
 * retrieving, failed or up to date, and attaches the server's validation issues to the fields they
 * point at. Start and stop run inside a form update and only take effect for forms whose submit
 * spec is Online. The sync manager reports retrieval starting, cancelled or failed
 * through the Notify methods and delivers results through UpdateFromServer, while form edits push
 * the status back to AwaitingRetrieval. A status change raises both state events and recalculates
 * the form's sync status summary; a change in the error flag raises the events only. Initialize
 * must run first, as every member reads the form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Submit;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.OnlineValidation;

public class OnlineValidationManager : IOnlineValidationManagerInternal, IParameterized<IFormInternal>
{
    private readonly ILogger<OnlineValidationManager> _logger;
    /// <summary>
    /// Fields that currently carry an online validation issue, kept so the next reset can detach
    /// them and offer them as the first candidates when matching a new response.
    /// </summary>
    private readonly HashSet<IInternalField> _currentValidatedFields = new();
    /// <summary>
    /// Whether the last applied server response held at least one error; cleared on every effective
    /// start or stop.
    /// </summary>
    private bool _hasOnlineErrors;

    private IFormInternal _form = null!;
    /// <summary>
    /// Holds the enum's default value until the first SetRetrievalStatus call; IsActive treats
    /// every value except NotRequired as active.
    /// </summary>
    private ValidationRetrievalStatus _retrievalStatus;

    public OnlineValidationManager(ILogger<OnlineValidationManager> logger)
    {
        _logger = logger;
    }

    public void Initialize(IFormInternal form)
    {
        _form = form;
    }

    /// <summary>
    /// Reuses the form's lock, so the property reads below share one lock with the form.
    /// </summary>
    public object Lock => _form.Lock;

    public ValidationRetrievalStatus RetrievalStatus
    {
        get
        {
            lock (Lock)
            {
                return _retrievalStatus;
            }
        }
    }

    public bool IsOnlineValidationActive
    {
        get
        {
            lock (Lock)
            {
                return _retrievalStatus.IsActive();
            }
        }
    }

    public bool IsPendingOnlineValidation
    {
        get
        {
            lock (Lock)
            {
                return _retrievalStatus.IsPending();
            }
        }
    }

    public bool HasOnlineErrors
    {
        get
        {
            lock (Lock)
            {
                return _hasOnlineErrors;
            }
        }
    }

    public event EventHandler? StateChanged;

    public event InternalUpdateEvent<IFormUpdateContext>? StateChangedInternal;

    public void StartOnlineValidation()
    {
        UpdateOnlineValidation(true);
    }

    public void StopOnlineValidation()
    {
        UpdateOnlineValidation(false);
    }

    private void UpdateOnlineValidation(bool isValidationActive)
    {
        // Forms with a null FormInfo or SubmitSpec, or any submit type other than
        // Online, ignore start and stop entirely and keep their current status.
        if (_form.FormInfo?.SubmitSpec?.Type != SubmitType.Online)
        {
            return;
        }

        _form.Update(context => UpdateOnlineValidation(isValidationActive, context));
    }

    private void UpdateOnlineValidation(bool isValidationActive, IFormUpdateContext context)
    {
        // A repeated start or stop does nothing, so the sync manager is not asked again and
        // existing attachments stay in place.
        if (Equals(IsOnlineValidationActive, isValidationActive))
        {
            return;
        }

        _hasOnlineErrors = false;
        // Starting asks for an immediate send or validate and then sets AwaitingRetrieval;
        // stopping passes a throwaway dictionary because only the detaching side of the reset is
        // wanted, then sets NotRequired.
        if (isValidationActive)
        {
            _logger.LogInformation("Online validation activated");
            _form.InternalSyncManager.RequestImmediateSendOrValidate(context);
            SetRetrievalStatus(ValidationRetrievalStatus.AwaitingRetrieval, context);
        }
        else
        {
            ResetAndAddCurrentToDictionary(new Dictionary<string, IInternalNode>(), context);
            SetRetrievalStatus(ValidationRetrievalStatus.NotRequired, context);
            _logger.LogInformation("Online validation deactivated");
        }
    }

    private void SetRetrievalStatus(ValidationRetrievalStatus status, IFormUpdateContext context)
    {
        // Setting the same status again fires no events and skips the sync status recalculation.
        if (status == _retrievalStatus)
        {
            return;
        }

        _retrievalStatus = status;
        FireStateChanges(context);
        _form.InternalSyncManager.InternalSyncStatusSummary.CalculateAndUpdateSyncStatus(context);
        _logger.LogInformation("Validation retrieval status set to {retrievalStatus}", status);
    }

    public void NotifyFormEdited(IFormUpdateContext context)
    {
        // Edits while validation is off are ignored; while it is on, any edit, even during
        // Retrieving or after UpToDate, marks the results stale by returning to AwaitingRetrieval.
        if (IsOnlineValidationActive)
        {
            SetRetrievalStatus(ValidationRetrievalStatus.AwaitingRetrieval, context);
        }
    }

    public void NotifyValidationRetrievalStarting(IFormUpdateContext context)
    {
        SetRetrievalStatus(ValidationRetrievalStatus.Retrieving, context);
    }

    public void NotifyValidationRetrievalCancelled(IFormUpdateContext context)
    {
        // Cancel and error only apply while pending (AwaitingRetrieval, Retrieving or Error); for
        // example, a cancel arriving after UpdateFromServer has set UpToDate is logged and leaves
        // UpToDate in place.
        SetRetrievalStatusIfPending(ValidationRetrievalStatus.AwaitingRetrieval, context);
    }

    public void NotifyValidationRetrievalError(IFormUpdateContext context)
    {
        SetRetrievalStatusIfPending(ValidationRetrievalStatus.Error, context);
    }

    private void SetRetrievalStatusIfPending(ValidationRetrievalStatus status, IFormUpdateContext context)
    {
        if (IsPendingOnlineValidation)
        {
            SetRetrievalStatus(status, context);
        }
        else
        {
            _logger.LogInformation("Not setting validation retrieval status {retrievalStatus} as not pending", status);
        }
    }

    public void UpdateFromServer(FormValidationResponse? response, IFormUpdateContext context)
    {
        // A response arriving after validation was stopped is dropped, so it cannot reattach
        // issues to the form.
        if (!IsOnlineValidationActive)
        {
            _logger.LogWarning("Ignoring validation - not active");
            return;
        }

        // Materialised as a list because the matching steps take items out of it and decide by the
        // count that is left.
        var validators = response.CreateValidators(this).ToList();
        var fields = new Dictionary<string, IInternalNode>();

        // Old issues are detached first, and the fields that carried them are indexed by path so
        // the new issues can be matched against them before walking the whole form.
        ResetAndAddCurrentToDictionary(fields, context);
        if (!TryMatchValidatorsToCurrent(validators, fields, context))
        {
            MatchRemainingValidatorsToFields(validators, fields, context);
        }

        // A null response and an empty error collection both count as no errors.
        var hasErrors = response?.Errors is { Count: > 0 };
        if (!Equals(_hasOnlineErrors, hasErrors))
        {
            _hasOnlineErrors = hasErrors;
            FireStateChanges(context);
            _logger.LogInformation("Online validation has errors: {hasErrors}", hasErrors);
        }

        // If an edit arrived during retrieval, the status is already back at AwaitingRetrieval, so
        // this response is applied but not marked UpToDate; from Retrieving, Error or UpToDate it
        // becomes UpToDate.
        if (_retrievalStatus != ValidationRetrievalStatus.AwaitingRetrieval)
        {
            SetRetrievalStatus(ValidationRetrievalStatus.UpToDate, context);
        }
        else
        {
            _logger.LogInformation(
                "Not setting validation retrieval status on update: currently in {retrievalStatus}",
                _retrievalStatus
            );
        }
    }

    private void ResetAndAddCurrentToDictionary(Dictionary<string, IInternalNode> fields, IFormUpdateContext context)
    {
        // Form-level issues are detached as well, since validators without a link or without a
        // matching field are attached to the form itself.
        _form.ValidationAttachable?.DetachOnlineValidation(context);
        foreach (var field in _currentValidatedFields)
        {
            field.ValidationAttachable?.DetachOnlineValidation(context);
            field.AddSelfToPathDictionary(fields);
        }

        // Clearing here means the set is rebuilt only from fields that receive issues from the
        // current response.
        _currentValidatedFields.Clear();
        _logger.LogInformation("Online validation reset");
    }

    private bool TryMatchValidatorsToCurrent(
        List<OnlineAttachedValidation> validators,
        Dictionary<string, IInternalNode> fields,
        IFormUpdateContext context
    )
    {
        var remaining = new List<OnlineAttachedValidation>();
        foreach (var validator in validators)
        {
            // Validators with no link are form-wide: they go to the form and count as matched.
            if (validator.Link is null)
            {
                _form.ValidationAttachable?.AttachValidation(validator, context);
                remaining.Add(validator);
                continue;
            }

            // Links not found among the previously validated fields, or pointing at a node that is
            // not a field, stay in the list for the full-form pass.
            if (!fields.TryGetValue(validator.Link, out var node) || node is not IInternalField field)
            {
                continue;
            }

            field.ValidationAttachable?.AttachValidation(validator, context);
            remaining.Add(validator);
            _currentValidatedFields.Add(field);
        }

        // Everything collected in remaining has been attached, so it is taken out of validators;
        // true means the full form walk can be skipped.
        validators.Remove(remaining);
        _logger.LogInformation("Matched validation issues to current fields, {count} remaining to match", validators.Count);
        return validators.Count == 0;
    }

    private void MatchRemainingValidatorsToFields(
        List<OnlineAttachedValidation> validators,
        Dictionary<string, IInternalNode> fields,
        IFormUpdateContext context
    )
    {
        // Walks every node of the form into the same dictionary, so both the already indexed
        // fields and all others can be found by link.
        _form.Accept(new NodeVisitor(node => node.AddSelfToPathDictionary(fields)));

        foreach (var validator in validators)
        {
            // Link is not null here because every null-link validator was attached and removed in
            // the first pass.
            if (fields.TryGetValue(validator.Link!, out var node) && node is IInternalField field)
            {
                field.ValidationAttachable?.AttachValidation(validator, context);
                _currentValidatedFields.Add(field);
            }
            else
            {
                // An issue whose link matches no field is still shown: its link is added to its
                // label and it is attached to the form instead.
                _logger.LogError("Could not match validation to field at link {link}", validator.Link);
                validator.AddLinkToLabel(context);
                _form.ValidationAttachable!.AttachValidation(validator, context);
            }
        }
    }

    private void FireStateChanges(IFormUpdateContext context)
    {
        // StateChanged goes through FireEventPostUpdate with this manager as sender, while
        // StateChangedInternal goes through FireEvent on the same context.
        context.FireEventPostUpdate(StateChanged, this);
        context.FireEvent(StateChangedInternal);
    }
}

/// <summary>
/// Extensions for validation retrieval status
/// </summary>
public static class ValidationRetrievalStatusExtensions
{
    /// <summary>
    /// Gets whether the status is pending completion
    /// </summary>
    /// <param name="status">The status</param>
    /// <returns>true if pending, false otherwise</returns>
    public static bool IsPending(this ValidationRetrievalStatus status)
    {
        // Error counts as pending, so after a failed retrieval a cancel can still move the status
        // to AwaitingRetrieval; only UpToDate and NotRequired are not pending.
        return status is ValidationRetrievalStatus.AwaitingRetrieval or ValidationRetrievalStatus.Retrieving
                or ValidationRetrievalStatus.Error;
    }

    /// <summary>
    /// Gets whether the status represents a state where online validation is active
    /// </summary>
    /// <param name="status">The status</param>
    /// <returns>true if active, false otherwise</returns>
    public static bool IsActive(this ValidationRetrievalStatus status)
    {
        return status != ValidationRetrievalStatus.NotRequired;
    }

    /// <summary>
    /// Gets whether the status indicates that the form will require online validation before submit
    /// </summary>
    /// <param name="status">The status</param>
    /// <returns>true if validate will be required, false otherwise</returns>
    public static bool WillRequireValidate(this ValidationRetrievalStatus status)
    {
        // Unlike IsPending, Retrieving is excluded here, so a request already in flight is not
        // counted as requiring validation before submit.
        return status is ValidationRetrievalStatus.AwaitingRetrieval or ValidationRetrievalStatus.Error;
    }
}
