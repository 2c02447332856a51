/*
 * Keeps an observable, grouped list of one incident's comments, plus a composer for sending a new
 * comment. Comments from the incident's collection are wrapped and added either to the last shown
 * group or to a new one. Collection, comms and transaction events go through DispatchOnUi before
 * they change any state. The incident's add-comment transaction is tracked, so the composer keeps
 * the text of a running or failed send and clears once the send settles. While IsCollapsed is
 * true, comments by other users add up in NewCommentCount and a priority flag, and both reset
 * whenever the collapsed state changes.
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
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Cad.ViewModels
{
  public class CadIncidentCommentsViewModel : CadIncidentItemsBaseChild
  {
    #region Fields

    private readonly ICommsStatusManager _commsStatusManager;
    /// <summary>
    /// The transaction whose StatusChanged is subscribed to. It is only swapped through
    /// UpdatePendingComment, which detaches the old handler first.
    /// </summary>
    private IAddCommentTransaction _pendingIncidentComment;
    private readonly ICadService _cadService;
    private ActionCommand      _sendCommentCommand;
    private ActionCommand      _toggleCommentsCommand;
    private string                                  _text;
    private ObservableCollection<ICadCommentViewModel> _comments;
    private bool                                    _isHighPriority;
    private bool _headerVisible;
    private bool _isCollapsed;
    private bool _hasNewPriorityComment;
    private bool _newCommentCountVisible;
    private int _newCommentCount;
    private bool _isReadOnly;

    #endregion

    #region Constructors

    public event EventHandler OnCollapsedChanged;

    public CadIncidentCommentsViewModel(ILogger<CadIncidentCommentsViewModel> logger, 
                                        ICommsStatusManager commsStatusManager,
                                        IUiContext uiContext,
                                        ICadService cadService)
      : base(logger, uiContext, Resources.Cad_CommentsTitle)
    {
      _comments = new ObservableCollection<ICadCommentViewModel>();
      _commsStatusManager = commsStatusManager;
      _cadService = cadService;

      // Detached again in Destroy.
      _commsStatusManager.StatusChanged += CommsStatusChanged;
    }

    #endregion

    #region Properties

    public override string Icon => "IconConversation";

    public ObservableCollection<ICadCommentViewModel> Comments
    {
      get => _comments;
      set => SetProperty(ref _comments,
                         value);
    }

    public override bool HasCount => true;
    
    public override int Count => Comments.Count;
    
    public override string NoContentText => Resources.Cad_NoComments;
    
    /// <summary>
    /// Computed from the transaction, so CommentStatusChanged raises its change by hand.
    /// </summary>
    public bool IsSendInProgress => _pendingIncidentComment?.IsInProgress??false;

    public bool HasError => _pendingIncidentComment?.HasError??false;

    public string Text
    {
      get => _text;
      set
      {
        SetProperty(ref _text, value);

        // Sending needs non-empty text, so each edit re-evaluates the command.
        DispatchOnUi(() => SendCommentCommand.RaiseCanExecuteChanged());
      }
    }

    public bool IsHighPriority
    {
      get => _isHighPriority;
      set => SetProperty(ref _isHighPriority,
                         value);
    }
    
    public bool HeaderVisible
    {
      get => _headerVisible;
      set => SetProperty(ref _headerVisible,
                         value);
    }
    public bool IsCollapsed
    {
      get => _isCollapsed;
      set
      {
        // OnIsCollapsedChanged runs only on a real change, and it resets the new-comment count.
        if (SetProperty(ref _isCollapsed, value))
        {
          OnIsCollapsedChanged();
        }
      }
    }

    /// <summary>
    /// Grows through UpdateCount, which AddComments calls only while the list is collapsed.
    /// </summary>
    public int NewCommentCount
    {
      get => _newCommentCount;
      private set => SetProperty(ref _newCommentCount,
                         value);
    }

    public bool NewCommentCountVisible
    {
      get => _newCommentCountVisible;
      private set => SetProperty(ref _newCommentCountVisible, value);
    }
    public bool HasNewPriorityComment
    {
      get => _hasNewPriorityComment;
      private set => SetProperty(ref _hasNewPriorityComment, value);
    }

    public bool IsReadOnly
    {
      get => _isReadOnly;
      set => SetProperty(ref _isReadOnly, value);
    }

    #endregion

    #region Commands

    public ActionCommand SendCommentCommand => _sendCommentCommand ?? (_sendCommentCommand = new ActionCommand(SendComment, CanSendComment));

    public ActionCommand ToggleCommentsCommand => _toggleCommentsCommand ?? (_toggleCommentsCommand = new ActionCommand(ToggleComments));

    #endregion

    #region Methods

    protected override void OnCadIncidentInitialized(ICadIncident incident)
    {
      base.OnCadIncidentInitialized(incident);

      InitialiseComments(incident);
      // Comments are built before the pending transaction is attached.
      UpdatePendingComment(incident?.Transactions?.AddCommentTransaction);
    }

    protected override void OnCadIncidentDestroyed()
    {
      base.OnCadIncidentDestroyed();

      // Goes through the setter, so a collapsed list fires OnCollapsedChanged and its count
      // resets.
      IsCollapsed = false;

      if (_incident?.Comments != null)
      {
        _incident.Comments.CollectionChanged -= CommentsOnCollectionChanged;  
      }

      UpdatePendingComment(null);
    }

    private void InitialiseComments(ICadIncident incident)
    {
      // Starting empty keeps the previous incident's comments out of the grouping, because
      // AddComments continues from the last shown group.
      Comments.ForEach(x => x.Destroy());
      Comments.Clear();
      
      if (incident?.Comments != null)
      {
        incident.Comments.CollectionChanged += CommentsOnCollectionChanged;
        
        AddComments(incident.Comments.Values,
                    false);

        IsLoading  = !incident.DetailsAvailable;
        // The incident is non-null here. The list is read-only unless CanComment is true and
        // IsPreviousIncident is false.
        IsReadOnly = incident is not {CanComment: true, IsPreviousIncident: false};
      }
    }

    private void CommentsOnCollectionChanged(ICadIncident                                               source,
                                             ISubModelsChangedArgs<string, ICadIncidentComment> args)
    {
      DispatchOnUi(() => UpdateComments(args));
    }

    private void UpdateComments(ISubModelsChangedArgs<string, ICadIncidentComment> args)
    {
      // Removals go first so added comments are grouped against the remaining thread. Additions
      // are flagged new only once loading has finished.
      RemoveComments(args.RemovedValues);
      AddComments(args.AddedValues,
                  !IsLoading);

      UpdateState();
      // Count is computed from Comments, so its change is raised by hand.
      RaisePropertyChanged(() => Count);
    }

    protected override void OnCadIncidentChanged(ICadIncident incident)
    {
      // Unlike InitialiseComments, a null incident leaves IsLoading and IsReadOnly both false,
      // because neither pattern matches null.
      IsLoading  = incident is {DetailsAvailable: false};
      IsReadOnly = incident is {CanComment: false} or {IsPreviousIncident: true};

      UpdatePendingComment(incident?.Transactions?.AddCommentTransaction);
      base.OnCadIncidentChanged(incident);
    }

    private void AddComments(IEnumerable<ICadIncidentComment> comments,
                             bool isNew)
    {
      if (comments != null)
      {
        var count = 0;
        var hasPriority = false;
        // The last group is taken from what is already shown, so a batch can continue a group from
        // an earlier batch; SetFinalComment is reapplied after the loop.
        var previous = _comments.Select(x => x.Group).OfType<CadIncidentCommentGroupViewModel>().LastOrDefault();
        foreach (var comment in comments)
        {
          ICadCommentViewModel vm;

          if (previous != null && previous.CanAddComment(comment)) // continue previous group
          {
            vm = previous.AddComment(comment, isNew);
          }
          else // start new group, but finish the previous first
          {
            // The group before a priority comment gets SetFollowingPriorityComment instead of
            // SetFinalComment.
            if (comment.IsPriority && previous != null)
            {
              previous.SetFollowingPriorityComment();
            }
            else
            {
              previous?.SetFinalComment();
            }

            previous = new CadIncidentCommentGroupViewModel(_cadService);
            vm = previous.AddComment(comment, isNew);
          }

          Comments.Add(vm);

          // Every comment not by the current user is counted, priority or not. Example: three
          // comments, one of them the user's own and one a priority comment by someone else, give
          // count 2 and hasPriority true.
          if (!IsCommentByCurrentUser(comment))
          {
            count++;
            if (comment.IsPriority)
            {
              hasPriority = true;
            }
          }
        }
        previous?.SetFinalComment();

        // Only a collapsed list counts; batches added while it is expanded are not added to
        // NewCommentCount.
        if (IsCollapsed)
        {
          UpdateCount(count, hasPriority);
        }
      }
    }

    private void RemoveComments(IEnumerable<ICadIncidentComment> comments)
    {
      if (comments != null)
      {
        foreach (var comment in comments)
        {
          // Matches by model equality among CadIncidentCommentViewModel items. A comment with no
          // match is skipped.
          var vm = _comments.OfType<CadIncidentCommentViewModel>()
                           .FirstOrDefault(x => Equals(x.Model, comment));

          if (vm != null)
          {
            vm.RemoveFromGroup();

            Comments.Remove(vm);
            vm.Destroy();
          }
        }
      }
    }

    private bool IsCommentByCurrentUser(ICadIncidentComment comment)
    {
      var key1 = _cadService.CurrentUser?.Key;
      var key2 = comment.Author?.Key;
      // A comment with no author counts as the current user's only when the current user's key is
      // null too.
      return Equals(key1, key2);
    }

    private void UpdatePendingComment(IAddCommentTransaction pendingIncidentComment)
    {
      // Passing the same transaction again does nothing, so the handler is never attached twice.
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
          // Pulls the composer state right away rather than waiting for the first status change.
          UpdateCommentFromIncident();
        }
      }
    }

    private void UpdateCommentFromIncident()
    {
      var pending = _incident?.Transactions?.AddCommentTransaction;
      // A running or failed send keeps its text and priority. Any other state clears them, and the
      // Text setter then re-evaluates the send command.
      if (pending is {IsInProgress: true} or {HasError: true})
      {
        Text           = pending.Value.Comment;
        IsHighPriority = pending.Value.IsHighPriority;
      }
      else
      {
        Text           = null;
        IsHighPriority = false;
      }
    }

    private bool CanSendComment()
    {
      // All three conditions must hold. Whitespace-only text counts as non-empty.
      return _commsStatusManager.Status == CommsStatus.Connected &&
             !IsSendInProgress &&
             !string.IsNullOrEmpty(Text);
    }

    /// <summary>
    /// The composer is not cleared here. CommentStatusChanged clears it once the transaction is
    /// neither in progress nor failed.
    /// </summary>
    private async void SendComment()
    {
      using (Logger.NewScope(s => s.UserAction(UserAction.IncidentCommentSend),
                             true))
      {
        Logger.LogInformation("Send incident comment pressed");

        await _incident.Transactions.AddCommentTransaction.ExecuteAsync(new CommentTransactionValue(Text,
                                                                                                     IsHighPriority));

        Logger.LogEndUserActionSuccess("Successfully sent comment");
      }
    }

    private void CommsStatusChanged(object                sender,
                                    CommsStatusChange e)
    {
      DispatchOnUi(() => SendCommentCommand.RaiseCanExecuteChanged());
    }

    private void CommentStatusChanged(object sender,
                                      EventArgs          e)
    {
      DispatchOnUi(() =>
      {
        RaisePropertyChanged(() => IsSendInProgress);
        RaisePropertyChanged(() => HasError);

        // A settled send clears the composer. A failed one keeps its text for another attempt.
        if (!IsSendInProgress && !HasError)
        {
          UpdateCommentFromIncident();
        }

        SendCommentCommand.RaiseCanExecuteChanged();
      });
    }

    public void ResetCount()
    {
      NewCommentCount = 0;
      HasNewPriorityComment = false;
      NewCommentCountVisible = false;
    }
    
    public void UpdateCount(int newCount,
                            bool hasPriority)
    {
      // Counts accumulate until reset: batches of 2 and then 3 give 5. The priority flag stays set
      // until ResetCount.
      NewCommentCount += newCount;
      HasNewPriorityComment = HasNewPriorityComment || hasPriority;
      NewCommentCountVisible = NewCommentCount > 0;
    }

    private void OnIsCollapsedChanged()
    {
      ResetCount();

      OnCollapsedChanged?.Invoke(this,
                                 EventArgs.Empty);
    }

    /// <summary>
    /// Changes the collapsed state and resets the count without raising OnCollapsedChanged.
    /// </summary>
    public void SetIsCollapsedWithoutRaise(bool value)
    {
      if (SetProperty(ref _isCollapsed, value))
      {
        ResetCount();
      }
    }

    public void ToggleComments()
    {
      // Goes through the setter, so OnCollapsedChanged fires.
      IsCollapsed = !IsCollapsed;
    }
    
    public override void Destroy()
    {
      base.Destroy();
      
      _commsStatusManager.StatusChanged -= CommsStatusChanged;
      Comments?.ForEach(x => x.Destroy());
    }

    #region Overrides of CadIncidentItemsBase

    public override ViewModelBase SelectedItem
    {
      // Always null, and assignments are ignored. This means CadIncidentDetailsViewModel calls
      // SelectDefault on this child each time it is selected.
      get => null;
      set { }
    }

    public override void SelectDefault()
    {
      // Intentionally left unimplemented
    }

    public override void SelectItemById(string id)
    {
      // Intentionally left unimplemented
    }

    #endregion
    #endregion
  }
}
