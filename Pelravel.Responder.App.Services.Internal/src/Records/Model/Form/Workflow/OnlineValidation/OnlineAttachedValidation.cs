/*
 * Represents one error or warning from online validation as a form issue that is always invalid.
 * It listens to the validation manager and marks its issue stale while a new online check is
 * pending. AttachedValidationChanged is raised only when that staleness flips or the link is
 * folded into the label. Disposing removes the subscription.
 */
using System;
using System.Text.Json.Serialization;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.OnlineValidation;

public class OnlineAttachedValidation : IAttachedValidation, IDisposable
{
    private string _label;
    private readonly bool _isError;
    private readonly IOnlineValidationManagerInternal _onlineValidationManagerInternal;
    private bool _isStale;
    
    public event InternalUpdateEvent<IFormUpdateContext>? AttachedValidationChanged;

    public OnlineAttachedValidation(Core.GatewayClients.Generated.Records.FormValidationResult result,
        IOnlineValidationManagerInternal onlineValidationManagerInternal, bool isError)
    {
        _label = result.Message;
        _isError = isError;
        _onlineValidationManagerInternal = onlineValidationManagerInternal;
        Link = result.Link;

        // This subscription keeps the object reachable from the manager until Dispose runs.
        _onlineValidationManagerInternal.StateChangedInternal += OnlineValidationManagerInternalOnStateChangedInternal;

        // The flag is seeded from the manager now, so a later state change fires only if staleness
        // really changes.
        _isStale = IsStale();
    }

    public string? Link { get; }

    [JsonIgnore]
    public bool IsValid => false;

    [JsonIgnore]
    public bool IsOnline => true;

    public Issue CreateIssue()
    {
        // Staleness is read live from the manager here, not from the cached flag.
        return _isError 
            ? Issue.OnlineErrorRule(new StaticDynamicLabel(_label), IsStale())
            : Issue.OnlineWarningRule(new StaticDynamicLabel(_label), IsStale());
    }

    private bool IsStale() => _onlineValidationManagerInternal.IsPendingOnlineValidation;

    public void AddLinkToLabel(IFormUpdateContext context)
    {
        // The formatted text replaces the label, so each call wraps whatever the label currently
        // holds.
        _label = string.Format(Resources.OnlineAttachedValidation_FallbackLabelWithLink, _label, Link);
        context.FireEvent(AttachedValidationChanged);
    }

    private void OnlineValidationManagerInternalOnStateChangedInternal(IFormUpdateContext context)
    {
        UpdateIsStale(context);
    }

    private void UpdateIsStale(IFormUpdateContext context)
    {
        var isStale = IsStale();
        // Comparing with the cached flag stops repeat notifications when the manager's state
        // changes but pending status does not, for example staying false.
        if (!Equals(_isStale, isStale))
        {
            _isStale = isStale;
            context.FireEvent(AttachedValidationChanged);
        }
    }

    public void Dispose()
    {
        _onlineValidationManagerInternal.StateChangedInternal -= OnlineValidationManagerInternalOnStateChangedInternal;
    }
}
