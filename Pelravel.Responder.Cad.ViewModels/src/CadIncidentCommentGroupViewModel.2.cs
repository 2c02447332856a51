/*
 * Groups consecutive incident comments that share an author into one block, headed by the first
 * comment's time, author label and priority flag. A caller asks CanAddComment before calling
 * AddComment. Each added comment is wrapped in a comment view model, and the previous last
 * comment's cutline is updated so only the tail of the group marks its end. SetFinalComment or
 * SetFollowingPriorityComment then sets the last comment's cutline once the group is closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Cad.ViewModels
{
    public class CadIncidentCommentGroupViewModel : ViewModelBase, ICadCommentGroupViewModel
    {
        private readonly ICadService _cadService;
        private readonly List<CadIncidentCommentViewModel> _comments;

        private DateTimeOffset _firstCommentTime;
        private CommentType _commentType;
        private ICadPersonnel? _author;
        private string? _displayAuthor;
        private bool _isPriority;

        public CadIncidentCommentGroupViewModel(ICadService cadService)
        {
            _cadService = cadService;
            _comments = new List<CadIncidentCommentViewModel>();
        }

        public IReadOnlyCollection<CadIncidentCommentViewModel> Comments => _comments;

        public DateTimeOffset FirstCommentTime
        {
            // Converting to local time does not change comparisons, since DateTimeOffset compares
            // the underlying instant.
            get => _firstCommentTime.ToLocalTime();
            private set => SetProperty(ref _firstCommentTime, value);
        }

        public CommentType CommentType
        {
            get => _commentType;
            private set => SetProperty(ref _commentType, value);
        }

        public ICadPersonnel? Author
        {
            get => _author;
            private set => SetProperty(ref _author, value);
        }

        public string? DisplayAuthor
        {
            get => _displayAuthor;
            private set => SetProperty(ref _displayAuthor, value);
        }

        public bool IsPriority
        {
            get => _isPriority;
            private set => SetProperty(ref _isPriority, value);
        }

        public bool CanAddComment(ICadIncidentComment comment)
        {
            // object.Equals treats two null authors as equal. The time window is strict: with a
            // first comment at 10:00:00, a comment entered at 10:00:59 joins and one at 10:01:00
            // starts a new group. Priority comments never join a group, and a priority group
            // accepts no others.
            return Equals(comment.Author, Author) &&
                comment.WhenEntered < FirstCommentTime + TimeSpan.FromMinutes(1) &&
                comment.IsPriority == false &&
                IsPriority == false;
        }

        public ICadCommentViewModel AddComment(ICadIncidentComment comment, bool isNew)
        {
            var lastComment = _comments.LastOrDefault();

            var commentViewModel = new CadIncidentCommentViewModel(this, comment, _cadService, isNew);
            _comments.Add(commentViewModel);

            // The first comment sets the group's header fields and gets a Priority cutline in a
            // priority group, otherwise None. Each later comment turns the previous last comment's
            // cutline to Partial.
            if (_comments.Count == 1)
            {
                UpdateFieldsFromFirstComment();
                commentViewModel.CutlineType = IsPriority ? CadCommentCutlineType.Priority : CadCommentCutlineType.None;
            }
            else
            {
                lastComment!.CutlineType = CadCommentCutlineType.Partial;
            }

            return commentViewModel;
        }

        public void RemoveComment(ICadIncidentComment comment)
        {
            var vm = _comments.FirstOrDefault(x => Equals(x.Model, comment));
            if (vm != null)
            {
                _comments.Remove(vm);
                // The header is recomputed from whichever comment is now first; an empty group
                // keeps its old header values.
                UpdateFieldsFromFirstComment();
            }
        }

        private void UpdateFieldsFromFirstComment()
        {
            var firstComment = Comments.FirstOrDefault();
            if (firstComment != null)
            {
                FirstCommentTime = firstComment.WhenEntered;
                Author = firstComment.Author;
                DisplayAuthor = firstComment.CommentType == CommentType.Mine ? Resources.Cad_YourCommentLabel : firstComment.Author?.DisplayName;
                IsPriority = firstComment.IsPriority;
                CommentType = firstComment.CommentType;

                firstComment.IsFirstInGroup = true;
            }
        }

        public void SetFollowingPriorityComment()
        {
            SetFinalCommentCutline(CadCommentCutlineType.Priority);
        }

        private void SetFinalCommentCutline(CadCommentCutlineType type)
        {
            // Last throws on an empty list, so both finishing methods require at least one
            // comment.
            _comments.Last().CutlineType = type;
        }

        public void SetFinalComment()
        {
            SetFinalCommentCutline(IsPriority ? CadCommentCutlineType.Priority : CadCommentCutlineType.Last);
        }
    }
}
