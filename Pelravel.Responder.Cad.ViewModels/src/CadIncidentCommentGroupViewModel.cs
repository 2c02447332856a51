/*
 * Holds one run of comments shown together: consecutive non-priority comments by the same author
 * entered within a minute of the run's first comment, or a single priority comment on its own. The
 * comments list asks CanAddComment before AddComment, and when a run closes it calls
 * SetFinalComment or SetFollowingPriorityComment to set the last comment's cutline. The group's
 * author, time, type and priority are always copied from whichever comment is currently first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Cad.ViewModels;

public class CadIncidentCommentGroupViewModel : ViewModelBase, ICadCommentGroupViewModel
{
    private readonly ICadService _cadService;

    /// <summary>
    /// Kept in the order comments are added; the first entry supplies the group's header fields and
    /// the last entry's cutline is set when the group is closed.
    /// </summary>
    private readonly List<CadIncidentCommentViewModel> _comments;

    private DateTimeOffset _firstCommentTime;

    private CommentType _commentType;

    private ICadPersonnel _author;

    private string _displayAuthor;

    private bool _isPriority;

    public CadIncidentCommentGroupViewModel(ICadService cadService)
    {
        _cadService = cadService;
        _comments = new List<CadIncidentCommentViewModel>();
    }

    public IReadOnlyCollection<CadIncidentCommentViewModel> Comments => _comments;

    public DateTimeOffset FirstCommentTime
    {
        get => _firstCommentTime.ToLocalTime();
        private set => SetProperty(ref _firstCommentTime, value);
    }

    public CommentType CommentType
    {
        get => _commentType;
        private set => SetProperty(ref _commentType, value);
    }

    public ICadPersonnel Author
    {
        get => _author;
        private set => SetProperty(ref _author, value);
    }

    public string DisplayAuthor
    {
        get => _displayAuthor;
        private set => SetProperty(ref _displayAuthor, value);
    }

    public bool IsPriority
    {
        get => _isPriority;
        private set => SetProperty(ref _isPriority, value);
    }

    /// <summary>
    /// All four conditions must hold. The window is measured from the first comment, not the
    /// previous one, and is strict: with a first comment at 10:00:00, one at 10:00:59 joins but one
    /// at 10:01:00 starts a new group. DateTimeOffset compares instants, so the local-time getter
    /// does not shift the check.
    /// </summary>
    public bool CanAddComment(ICadIncidentComment comment)
    {
        return
            Equals(comment.Author, Author) && //same author
            comment.WhenEntered < FirstCommentTime + TimeSpan.FromMinutes(1) && //within one minute of original
            !comment.IsPriority && //priority comments are on their own
            !IsPriority; //should be redundant, see above
    }

    public ICadCommentViewModel AddComment(ICadIncidentComment comment, bool isNew)
    {
        // Read before the add so the comment that was last until now can be demoted to Partial; it
        // is non-null whenever the count afterwards exceeds one.
        var previousComment = _comments.LastOrDefault();
        var viewModel = new CadIncidentCommentViewModel(this, comment, _cadService, isNew);
        _comments.Add(viewModel);

        // The first comment defines the group, so the header fields are read from it before its
        // cutline is chosen from the group's priority. Later comments keep the default cutline
        // until another comment follows or the group is finalized.
        if (_comments.Count == 1)
        {
            UpdateFieldsFromFirstComment();

            viewModel.CutlineType = IsPriority ? CadCommentCutlineType.Priority : CadCommentCutlineType.Partial;
        }
        else
        {
            previousComment.CutlineType = CadCommentCutlineType.Partial;
        }

        return viewModel;
    }

    public void RemoveComment(ICadIncidentComment comment)
    {
        var viewModel = _comments.FirstOrDefault(x => Equals(x.Model, comment));

        if (viewModel != null)
        {
            _comments.Remove(viewModel);

            // Re-reads the header from the new first comment; if the group is now empty the old
            // values stay.
            UpdateFieldsFromFirstComment();
        }
    }

    private void UpdateFieldsFromFirstComment()
    {
        var first = Comments.FirstOrDefault();

        if (first != null)
        {
            FirstCommentTime = first.WhenEntered;
            Author = first.Author;
            DisplayAuthor = first.CommentType == CommentType.Mine
                ? Resources.Cad_YourCommentLabel
                : first.Author?.DisplayName;
            IsPriority = first.IsPriority;

            CommentType = first.CommentType;

            first.IsFirstInGroup = true;
        }
    }

    public void SetFollowingPriorityComment()
    {
        SetFinalCommentCutline(CadCommentCutlineType.Priority);
    }

    /// <summary>
    /// Needs at least one comment, because Last throws InvalidOperationException on an empty group.
    /// </summary>
    private void SetFinalCommentCutline(CadCommentCutlineType type)
    {
        var last = _comments.Last();

        last.CutlineType = type;
    }

    public void SetFinalComment()
    {
        SetFinalCommentCutline(IsPriority ? CadCommentCutlineType.Priority : CadCommentCutlineType.Full);
    }
}
