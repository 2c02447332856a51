/*
 * Builds the flat, observable comment thread for one incident and the composer for sending a new
 * comment. Comments from the incident's collection are wrapped one by one and placed into the
 * current group or a new one, while collection and state events are marshalled back with
 * DispatchOnUi. The incident's add-comment transaction is tracked so the composer shows its text
 * while a send runs or has failed and clears once it settles. The send command's enabled state
 * follows comms status, send progress and the typed text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Incident.Transactions;
using Pelravel.Responder.Cad.Services.Models.Incident.Transactions.Values;
using Pelravel.Responder.Cad.Services.Models.SubModelCollection;
using Pelravel.Responder.Cad.Services.Models.Transaction;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Monitor;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Cad.ViewModels;

public class CadIncidentCommentsViewModel : CadIncidentItemsBaseChild
{
    private readonly ICommsStatusManager _commsStatusManager;
    private readonly ICadService _cadService;

    /// <summary>
    /// The transaction subscribed to for StatusChanged; it is only swapped through
    /// UpdatePendingComment, which detaches the old handler first.
    /// </summary>
    private IAddCommentTransaction _pendingIncidentComment;
    private ActionCommand _sendCommentCommand;
    private string _text;

    private ICadCommentViewModel _lastComment;

    private bool _isHighPriority;

    private bool _isReadOnly;

    public event EventHandler<CommentEventArgs> CommentsReceived;

    public CadIncidentCommentsViewModel(ILogger<CadIncidentCommentsViewModel> logger,
                                        ICommsStatusManager commsStatusManager,
                                        IUiContext uiContext,
                                        ICadService cadService) :
        base(logger, uiContext, Resources.Cad_CommentsTitle)
    {
        Comments = new ObservableCollection<ICadCommentViewModel>();

        _commsStatusManager = commsStatusManager;
        _cadService = cadService;

        _commsStatusManager.StatusChanged += CommsStatusChanged;
    }

    public override string Icon => "IconConversation";

    public ObservableCollection<ICadCommentViewModel> Comments { get; }

    public ICadCommentViewModel LastComment
    {
        get => _lastComment;
        private set => SetProperty(ref _lastComment, value);
    }

    public override bool HasCount => true;

    public override int Count => Comments.Count;

    /// <summary>
    /// Comments beyond one, floored at zero: 0 comments give 0, 4 give 3.
    /// </summary>
    public int OverflowCount => Math.Max(0, Comments.Count - 1);

    public string TitleWithCount => string.Format(Resources.Cad_CommentsCount, Count);

    public override string NoContentText => Resources.Cad_NoComments;

    public bool IsSendInProgress => _pendingIncidentComment?.IsInProgress ?? false;

    public bool HasError => _pendingIncidentComment?.HasError ?? false;

    public string Text
    {
        get => _text;
        set
        {
            SetProperty(ref _text, value);

            // Sending depends on non-empty text, so each edit re-evaluates the command.
            DispatchOnUi(() => SendCommentCommand.RaiseCanExecuteChanged());
        }
    }

    public bool IsHighPriority
    {
        get => _isHighPriority;
        set => SetProperty(ref _isHighPriority, value);
    }

    public bool IsReadOnly
    {
        get => _isReadOnly;
        set => SetProperty(ref _isReadOnly, value);
    }

    public override ViewModelBase SelectedItem
    {
        // The getter always returns null and assignments are ignored.
        get => null;
        set { }
    }

    public ActionCommand SendCommentCommand =>
        _sendCommentCommand ?? (_sendCommentCommand = new ActionCommand(SendComment, CanSendComment));

    protected override void OnCadIncidentInitialized(ICadIncident incident)
    {
        base.OnCadIncidentInitialized(incident);

        InitialiseComments(incident);

        UpdatePendingComment(incident?.Transactions?.AddCommentTransaction);
    }

    protected override void OnCadIncidentDestroyed()
    {
        base.OnCadIncidentDestroyed();

        // Detaches the handlers InitialiseComments attached, so a destroyed incident no longer
        // feeds this list.
        if (_incident?.Comments != null)
        {
            _incident.Comments.CollectionChanged -= CommentsOnCollectionChanged;
            _incident.Comments.StateChanged -= CommentsOnStateChanged;
        }

        UpdatePendingComment(null);

        // Marks the list as loading; it is set again from the comment collection's availability
        // when a new incident is initialised or its comments change state.
        IsLoading = true;
    }

    private void InitialiseComments(ICadIncident incident)
    {
        // Starting empty keeps comments of a previously shown incident out of the new groups,
        // since AddComments continues from the last shown group.
        Comments.ForEach(x => x.Destroy());
        Comments.Clear();

        LastComment = null;

        RaisePropertyChanged(nameof(OverflowCount));

        if (incident?.Comments != null)
        {
            incident.Comments.CollectionChanged += CommentsOnCollectionChanged;
            incident.Comments.StateChanged += CommentsOnStateChanged;

            // The initial load passes isNew false, so these comments are not marked new and
            // CommentsReceived reports them as the initial load.
            AddComments(incident.Comments.Values, false);

            IsReadOnly = !incident.Permissions.CanComment || incident.IsPreviousIncident;

            var comments = incident.Comments;
            IsLoading = comments == null || !comments.IsAvailable;
        }
    }

    private void CommentsOnStateChanged(object sender, EventArgs e)
    {
        DispatchOnUi(() =>
        {
            var comments = _incident?.Comments;
            IsLoading = comments == null || !comments.IsAvailable;
        });
    }

    private void CommentsOnCollectionChanged(
        ICadIncident source,
        ISubModelsChangedArgs<string, ICadIncidentComment> args)
    {
        // Collection changes can arrive on any thread; Comments and the group state are only
        // changed from the UI context.
        DispatchOnUi(() => { UpdateComments(args); });
    }

    private void UpdateComments(ISubModelsChangedArgs<string, ICadIncidentComment> args)
    {
        // Removals go first so added comments are grouped against the remaining thread; additions
        // are only flagged new once loading has finished.
        RemoveComments(args.RemovedValues);
        AddComments(args.AddedValues, !IsLoading);
        UpdateState();

        RaisePropertyChanged(nameof(TitleWithCount));
    }

    protected override void OnCadIncidentChanged(ICadIncident incident)
    {
        base.OnCadIncidentChanged(incident);

        IsReadOnly = incident != null && (!incident.Permissions.CanComment || incident.IsPreviousIncident);

        UpdatePendingComment(incident?.Transactions?.AddCommentTransaction);
    }

    // Do no update here, comment collection is async as they come from the CAD
    protected override void UpdateIsLoading(ICadIncident cadIncident) { }

    /// <summary>
    /// Places each comment in order: it joins the current last group when CanAddComment allows,
    /// otherwise the last group is closed and a new one started. Trace for A at 10:00:00, A at
    /// 10:00:30, B at 10:00:40, then a priority comment by A: both A comments share a group, B
    /// closes it with a Full cutline, and the priority comment gives B's comment a Priority cutline
    /// and starts its own group, finalized with Priority after the loop.
    /// </summary>
    private void AddComments(
        IEnumerable<ICadIncidentComment> comments,
        bool isNew)
    {
        if (comments != null)
        {
            int newHighCount = 0;
            bool hasHighPriority = false;

            // The last group is taken from what is already shown, so a batch can continue a group
            // from an earlier batch; SetFinalComment is then reapplied after the loop.
            var viewModelCommentGroups = Comments.Select(x => x.Group)
                                                 .OfType<CadIncidentCommentGroupViewModel>();
            var lastGroup = viewModelCommentGroups.LastOrDefault();

            foreach (var comment in comments)
            {
                ICadCommentViewModel commentViewModel;

                if (lastGroup != null && lastGroup.CanAddComment(comment))
                {
                    commentViewModel = lastGroup.AddComment(comment, isNew);
                }
                else
                {
                    // The comment before a priority comment gets a Priority cutline instead of the
                    // usual Full one.
                    if (comment.IsPriority && lastGroup != null)
                    {
                        lastGroup.SetFollowingPriorityComment();
                    }
                    else
                    {
                        lastGroup?.SetFinalComment();
                    }

                    lastGroup = new CadIncidentCommentGroupViewModel(_cadService);
                    commentViewModel = lastGroup.AddComment(comment, isNew);
                }

                Comments.Add(commentViewModel);

                if (!IsCommentByCurrentUser(comment))
                {
                    // Counts every comment not by the current user, priority or not;
                    // hasHighPriority is set if any of those is priority.
                    newHighCount++;
                    if (comment.IsPriority)
                    {
                        hasHighPriority = true;
                    }
                }
            }

            lastGroup?.SetFinalComment();

            LastComment = Comments.LastOrDefault();

            RaisePropertyChanged(nameof(OverflowCount));
            // Raised once per non-null batch, even an empty one, with isInitialLoad as the inverse
            // of isNew.
            CommentsReceived?.Invoke(this, new CommentEventArgs(newHighCount, hasHighPriority, !isNew));
        }
    }

    private void RemoveComments(
        IEnumerable<ICadIncidentComment> comments)
    {
        if (comments != null)
        {
            foreach (var comment in comments)
            {
                var commentViewModel = Comments.OfType<CadIncidentCommentViewModel>().FirstOrDefault(x => Equals(x.Model, comment));

                if (commentViewModel != null)
                {
                    // Order matters: RemoveFromGroup needs the group and model references that
                    // Destroy clears.
                    commentViewModel.RemoveFromGroup();
                    Comments.Remove(commentViewModel);
                    commentViewModel.Destroy();
                }
            }
        }
    }

    private bool IsCommentByCurrentUser(ICadIncidentComment comment)
    {
        // Matching is by key; a comment with no author counts as the current user's only when the
        // current user's key is null too.
        var currentUserKey = _cadService.CurrentUser?.Key;
        var commentUserKey = comment.Author?.Key;

        return Equals(currentUserKey, commentUserKey);
    }

    private void UpdatePendingComment(IAddCommentTransaction pendingIncidentComment)
    {
        if (!Equals(_pendingIncidentComment, pendingIncidentComment))
        {
            if (_pendingIncidentComment != null)
            {
                _pendingIncidentComment.StatusChanged -= CommentStatusChanged;
            }

            _pendingIncidentComment = pendingIncidentComment;

            if (_pendingIncidentComment != null)
            {
                _pendingIncidentComment.StatusChanged += CommentStatusChanged;

                // Pulls the composer state right away rather than waiting for the transaction's
                // first status change.
                UpdateCommentFromIncident();
            }
        }
    }

    private void UpdateCommentFromIncident()
    {
        var pendingComment = _incident?.Transactions?.AddCommentTransaction;

        // Keeps the text and priority of a running or failed send in the composer; any other state
        // clears them, which through the Text setter also re-evaluates the send command.
        if (pendingComment != null &&
            (pendingComment.IsInProgress || pendingComment.HasError))
        {
            Text = pendingComment.Value.Comment;
            IsHighPriority = pendingComment.Value.IsHighPriority;
        }
        else
        {
            Text = null;
            IsHighPriority = false;
        }
    }

    private bool CanSendComment()
    {
        // All three must hold: comms connected, no send running, and non-empty text (whitespace
        // alone still counts).
        return _commsStatusManager.Status == CommsStatus.Connected &&
            !IsSendInProgress &&
            !string.IsNullOrEmpty(Text);
    }

    /// <summary>
    /// Sends the composer text and priority through the incident's add-comment transaction inside a
    /// logging scope tagged as the comment-send user action. The composer is not cleared here;
    /// CommentStatusChanged does that once the transaction is neither in progress nor failed.
    /// </summary>
    private async void SendComment()
    {
        using (Logger.NewScope(s =>
        {
            s.UserAction(UserAction.CommentSend);
        }))
        {
            Logger.LogInformation("Send incident comment pressed");

            await _incident.Transactions.AddCommentTransaction.ExecuteAsync(new CommentTransactionValue(Text, IsHighPriority));

            Logger.LogEndUserActionSuccess("Successfully sent comment");
        }
    }

    private void CommsStatusChanged(object sender, CommsStatusChange e)
    {
        DispatchOnUi(() => SendCommentCommand.RaiseCanExecuteChanged());
    }

    private void CommentStatusChanged(object sender, EventArgs e)
    {
        DispatchOnUi(() =>
        {
            // IsSendInProgress and HasError are computed from the transaction, so their change
            // must be raised by hand.
            RaisePropertyChanged(nameof(IsSendInProgress));
            RaisePropertyChanged(nameof(HasError));

            // A settled send clears the composer; a failed one keeps its text for another attempt.
            if (!IsSendInProgress && !HasError)
            {
                UpdateCommentFromIncident();
            }

            SendCommentCommand.RaiseCanExecuteChanged();
        });
    }

    public override void Destroy()
    {
        base.Destroy();

        _commsStatusManager.StatusChanged -= CommsStatusChanged;

        Comments?.ForEach(x => x.Destroy());
    }

    public override DisplayType? ForcedDisplayType => DisplayType.List;

    public override void SelectDefault() { }

    public override void SelectItemById(
        string id) { }
}

/// <summary>
/// Carries the outcome of one AddComments batch: the number of comments by other users, whether any
/// of them is priority, and whether the batch was the initial load.
/// </summary>
public class CommentEventArgs : EventArgs
{
    public CommentEventArgs(int count, bool hasHighPriority, bool isInitialLoad)
    {
        Count = count;
        HasHighPriority = hasHighPriority;
        IsInitialLoad = isInitialLoad;
    }

    public int Count { get; }

    public bool HasHighPriority { get; }

    public bool IsInitialLoad { get; }
}
