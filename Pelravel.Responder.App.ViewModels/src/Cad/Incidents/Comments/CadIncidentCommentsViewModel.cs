/*
 * Keeps the panel's flat list of comment view models in step with the incident's comment
 * collection, groups consecutive comments, and reports each added batch through CommentsReceived.
 * Initialisation copies the existing comments and subscribes to the collection's change and state
 * events. Later changes are applied on the UI dispatcher, removals before additions. Separately,
 * the incident's add-comment transaction is tracked: its status changes refresh the send and error
 * flags, restore or clear the draft, and re-evaluate the send command. Sending is allowed only
 * while comms are connected, no send is running and Text is not empty.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions.Values;
using Pelravel.Responder.App.Services.Cad.Models.Transaction;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Base;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Pelravel.Responder.App.Services.Cad.Logging;
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Comments;

/// <summary>
/// Count and HasHighPriority cover only the comments in a batch that were not written by the
/// current user; IsInitialLoad is true when the batch was added as existing content rather than as
/// new arrivals.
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

/// <summary>
/// IsLoading here follows only the comment collection's availability, because UpdateIsLoading is
/// overridden to do nothing; the panel has no selection.
/// </summary>
public class CadIncidentCommentsViewModel : CadIncidentItemsBaseChild
{
    private readonly ICommsStatusManager _commsStatusManager;
    private readonly ICadService _cadService;
    private IAddCommentTransaction? _pendingIncidentComment;
    private ActionCommandBase? _sendCommentCommand;
    private ActionCommandBase? _copyCommentCommand;
    private string? _text;
    private ICadCommentViewModel? _lastComment;
    private bool _isHighPriority;

    public event EventHandler<CommentEventArgs>? CommentsReceived;

    public CadIncidentCommentsViewModel(ILogger<CadIncidentCommentsViewModel> logger,
        ICommsStatusManager commsStatusManager, IUiContext uiContext,
        ICadService cadService) : base(logger, uiContext, Resources.Cad_CommentsTitle)
    {
        Comments = new ObservableCollection<ICadCommentViewModel>();
        _commsStatusManager = commsStatusManager;
        _cadService = cadService;

        _commsStatusManager.StatusChanged += CommsStatusChanged;
    }

    public override string Icon => "IconConversation";

    public ObservableCollection<ICadCommentViewModel> Comments { get; }

    public ICadCommentViewModel? LastComment
    {
        get => _lastComment;
        private set => SetProperty(ref _lastComment, value);
    }

    public override bool HasCount => true;
    public override int Count => Comments.Count;

    /// <summary>
    /// The number of comments beyond the one shown as LastComment, never below zero: 5 comments
    /// give 4, and 0 give 0. It is computed, so the code raises its change by hand.
    /// </summary>
    public int OverflowCount => Math.Max(0, Comments.Count - 1);

    public string TitleWithCount => string.Format(Resources.Cad_CommentsCount, Count);

    public override string? NoContentText => Resources.Cad_NoComments;
    public override bool ShowEmptyState => false;
    public bool IsSendInProgress => _pendingIncidentComment?.IsInProgress ?? false;
    public bool HasError => _pendingIncidentComment?.HasError ?? false;

    public string? Text
    {
        get => _text;
        set
        {
            SetProperty(ref _text, value);
            // Editing can move Text between empty and non-empty, so the send command must re-query
            // CanSendComment.
            DispatchOnUi(() =>
            {
                _sendCommentCommand?.RaiseCanExecuteChanged();
            });
        }
    }

    public bool IsHighPriority
    {
        get => _isHighPriority;
        set => SetProperty(ref _isHighPriority, value);
    }

    public override IViewModel? SelectedItem { get => null; set { } }

    public ICommand CopyCommentCommand => _copyCommentCommand ??= CreateCommand<CadIncidentCommentViewModel>(UserAction.CommentCopyToClipboard,
        CopyComment);
    /// <summary>
    /// Built once on first read; comms changes, send-status changes and Text edits each call
    /// RaiseCanExecuteChanged on it.
    /// </summary>
    public ICommand SendCommentCommand => _sendCommentCommand
                                        ?? (_sendCommentCommand = CreateCommand(UserAction.CommentSubmitAddComment,
                                            SendCommentAsync, CanSendComment).WithAdditionalScopes(
                                            s => s.Incident(_incident)));

    public void CopyComment(CadIncidentCommentViewModel? comment)
    {
        _uiContext.ClipboardManager.SetText(comment!.Comment, true);
    }

    protected override void OnCadIncidentInitialized(ICadIncident? incident)
    {
        base.OnCadIncidentInitialized(incident);
        InitialiseComments(incident);
        UpdatePendingComment(incident?.Transactions?.AddCommentTransaction);
    }

    /// <summary>
    /// Runs while _incident still holds the outgoing incident, which is why the comment handlers
    /// can be removed from it here. Passing null detaches the transaction, and IsLoading returns to
    /// true until the next incident's comments are available.
    /// </summary>
    protected override void OnCadIncidentDestroyed()
    {
        base.OnCadIncidentDestroyed();
        if (_incident?.Comments != null)
        {
            _incident.Comments.CollectionChanged -= CommentsOnCollectionChanged;
            _incident.Comments.StateChanged -= CommentsOnStateChanged;
        }
        UpdatePendingComment(null);
        IsLoading = true;
    }

    /// <summary>
    /// Clears the list and LastComment first so that comments from two incidents are never mixed.
    /// The existing comments are added with isNew false and are reported as an initial load.
    /// IsLoading is set after adding and decides how later batches are reported.
    /// </summary>
    private void InitialiseComments(ICadIncident? incident)
    {
        Comments.ForEach(x => x.Destroy());
        Comments.Clear();
        LastComment = null;
        RaisePropertyChanged(nameof(OverflowCount));
        if (incident?.Comments != null)
        {
            incident.Comments.CollectionChanged += CommentsOnCollectionChanged;
            incident.Comments.StateChanged += CommentsOnStateChanged;
            AddComments(incident.Comments.Values, false);
            IsLoading = !(incident.Comments?.IsAvailable ?? false);
        }
    }

    private void CommentsOnStateChanged(object? sender, EventArgs e)
    {
        DispatchOnUi(() =>
        {
            IsLoading = !(_incident?.Comments?.IsAvailable ?? false);
        });
    }

    private void CommentsOnCollectionChanged(ICadIncident? source, ISubModelsChangedArgs<string, ICadIncidentComment> args)
    {
        DispatchOnUi(() =>
        {
            UpdateComments(args);
        });
    }

    /// <summary>
    /// Removals run first so that AddComments groups onto whatever group is left last. A batch that
    /// arrives while still loading is reported as an initial load. UpdateState then recomputes
    /// Loading, Empty or Populated.
    /// </summary>
    private void UpdateComments(ISubModelsChangedArgs<string, ICadIncidentComment> args)
    {
        RemoveComments(args.RemovedValues);
        AddComments(args.AddedValues, !IsLoading);
        UpdateState();
        RaisePropertyChanged(nameof(TitleWithCount));
    }

    protected override void OnCadIncidentChanged(ICadIncident? incident)
    {
        base.OnCadIncidentChanged(incident);
        UpdatePendingComment(incident?.Transactions?.AddCommentTransaction);
    }

    /// <summary>
    /// Left empty so the base rule based on DetailsAvailable cannot overwrite the
    /// comment-availability flag.
    /// </summary>
    protected override void UpdateIsLoading(ICadIncident? cadIncident)
    {

    }

    /// <summary>
    /// Appends comments in order. Each comment continues the group of the last shown comment if
    /// CanAddComment accepts it; otherwise that group is closed and a new one starts, so one batch
    /// can also extend a group left by an earlier batch. Example: a batch of three comments, two by
    /// other users and one of those two marked priority, raises Count 2 and HasHighPriority true.
    /// Any non-null batch raises the event, even an empty one with Count 0; a null batch does
    /// nothing.
    /// </summary>
    private void AddComments(IEnumerable<ICadIncidentComment>? comments, bool isNew)
    {
        if (comments != null)
        {
            var userCount = 0;
            var hasHighPriority = false;
            var lastGroup = Comments.Select(x => x.Group)
                .OfType<CadIncidentCommentGroupViewModel>().LastOrDefault();
            foreach (var comment in comments)
            {
                ICadCommentViewModel viewModel;
                if (lastGroup != null && lastGroup.CanAddComment(comment))
                {
                    viewModel = lastGroup.AddComment(comment, isNew);
                }
                else
                {
                    // When a priority comment opens the new group, the previous group is marked
                    // with SetFollowingPriorityComment instead of SetFinalComment.
                    if (comment.IsPriority && lastGroup != null)
                    {
                        lastGroup.SetFollowingPriorityComment();
                    }
                    else
                    {
                        lastGroup?.SetFinalComment();
                    }

                    lastGroup = new CadIncidentCommentGroupViewModel(_cadService);
                    viewModel = lastGroup.AddComment(comment, isNew);
                }
                Comments.Add(viewModel);
                if (!IsCommentByCurrentUser(comment))
                {
                    userCount++;
                    if (comment.IsPriority)
                    {
                        hasHighPriority = true;
                    }
                }
            }
            lastGroup?.SetFinalComment();
            LastComment = Comments.LastOrDefault();
            RaisePropertyChanged(nameof(OverflowCount));
            CommentsReceived?.Invoke(this, new CommentEventArgs(userCount, hasHighPriority, !isNew));
        }
    }

    private void RemoveComments(IEnumerable<ICadIncidentComment>? comments)
    {
        if (comments != null)
        {
            foreach (var comment in comments)
            {
                var viewModel = Comments.OfType<CadIncidentCommentViewModel>().FirstOrDefault(x => Equals(x.Model, comment));
                if (viewModel != null)
                {
                    // Must come before Destroy, which clears the group and model that
                    // RemoveFromGroup uses.
                    viewModel.RemoveFromGroup();
                    Comments.Remove(viewModel);
                    viewModel.Destroy();
                }
            }
        }
    }

    /// <summary>
    /// Compares personnel keys with Equals. When there is no current user and the comment has no
    /// author, both keys are null and the comment counts as the current user's.
    /// </summary>
    private bool IsCommentByCurrentUser(ICadIncidentComment comment)
    {
        var currentUser = _cadService.CurrentUser?.Key;
        var commentAuthor = comment.Author?.Key;
        return Equals(currentUser, commentAuthor);
    }

    /// <summary>
    /// Acts only when the transaction instance changes: the old one loses its StatusChanged
    /// handler, and the new one gains it and refreshes the draft. Null detaches without touching
    /// Text.
    /// </summary>
    private void UpdatePendingComment(IAddCommentTransaction? pendingIncidentComment)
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
                UpdateCommentFromIncident();
            }
        }
    }

    /// <summary>
    /// Reads the transaction held by the incident. While a send is in progress or has failed, its
    /// value is copied back into Text and IsHighPriority so the draft stays visible for a retry;
    /// otherwise the draft is cleared.
    /// </summary>
    private void UpdateCommentFromIncident()
    {
        var pendingComment = _incident?.Transactions?.AddCommentTransaction;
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
        return _commsStatusManager.Status == CommsStatus.Connected &&
               !IsSendInProgress &&
               !string.IsNullOrEmpty(Text);
    }

    /// <summary>
    /// Sends the current Text and priority flag. The draft is cleared later, in
    /// CommentStatusChanged, once the transaction shows neither progress nor error.
    /// </summary>
    private async Task SendCommentAsync()
    {
        Logger.LogInformation("Send incident comment pressed");
        await _incident!.Transactions.AddCommentTransaction.ExecuteAsync(new CommentTransactionValue(Text!, IsHighPriority));
        Logger.LogEndUserActionSuccess("Successfully sent comment");
    }

    private void CommsStatusChanged(object? sender, CommsStatusChange e)
    {
        DispatchOnUi(() =>
        {
            _sendCommentCommand?.RaiseCanExecuteChanged();
        });
    }

    /// <summary>
    /// A send that finishes without error clears the draft through UpdateCommentFromIncident; a
    /// failed send keeps the text.
    /// </summary>
    private void CommentStatusChanged(object? sender, EventArgs e)
    {
        DispatchOnUi(() =>
        {
            RaisePropertyChanged(nameof(IsSendInProgress));
            RaisePropertyChanged(nameof(HasError));
            if (!IsSendInProgress && !HasError)
            {
                UpdateCommentFromIncident();
            }
            _sendCommentCommand?.RaiseCanExecuteChanged();
        });
    }

    /// <summary>
    /// base.Destroy detaches the incident, which runs OnCadIncidentDestroyed and drops the comment
    /// and transaction handlers; the comms handler and each comment view model are released after
    /// that.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();
        _commsStatusManager.StatusChanged -= CommsStatusChanged;
        Comments?.ForEach(x => x.Destroy());
    }

    public override DisplayType? ForcedDisplayType => DisplayType.Master;

    public override void SelectDefault()
    {
    }

    public override void SelectItemById(string id)
    {
    }
}
