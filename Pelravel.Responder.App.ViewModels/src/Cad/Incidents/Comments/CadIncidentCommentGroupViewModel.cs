/*
 * Groups comments by one author into a single block. The group's time, author, priority and type
 * come from its first comment. Callers check CanAddComment before calling AddComment, then call
 * SetFinalComment or SetFollowingPriorityComment to set the closing cutline. Cutline types are
 * chained as comments are added: the first comment gets Priority or None, and each earlier comment
 * becomes Partial when another comment follows it.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Comments;

public class CadIncidentCommentGroupViewModel : BaseViewModel, ICadCommentGroupViewModel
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
		_comments = [];
	}

	public IReadOnlyCollection<CadIncidentCommentViewModel> Comments => _comments;

	public DateTimeOffset FirstCommentTime
	{
		// Returned in local time. DateTimeOffset comparisons use the instant, so the comparison in
		// CanAddComment is unaffected by the offset.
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
		// The one-minute window is measured from the first comment, not the most recent one. For
		// example, with a first comment at 10:00:00, a comment at 10:00:59 joins the group but one
		// at 10:01:00 does not. Priority comments never share a group.
		return Equals(comment.Author, Author)
		       && (comment.WhenEntered < FirstCommentTime + TimeSpan.FromMinutes(1))
		       && !comment.IsPriority
		       && !IsPriority;
	}

	public ICadCommentViewModel AddComment(ICadIncidentComment comment, bool isNew)
	{
		//--------------------------------------------
		// Get the last comment (if there is one)

		var previousComment = _comments.LastOrDefault();

		//--------------------------------------------
		// Actually add the comment

		var vm = new CadIncidentCommentViewModel(this, comment, _cadService, isNew);
		_comments.Add(vm);

		//--------------------------------------------
		// Update fields from first comment

		if (_comments.Count == 1)
		{
			UpdateFieldsFromFirstComment();
			vm.CutlineType = IsPriority ? CadCommentCutlineType.Priority : CadCommentCutlineType.Full;
		}
		else
		{
			// previousComment is non-null here because the list already held at least one item
			// before the add.
			previousComment!.CutlineType = CadCommentCutlineType.Partial;
		}

		return vm;
	}

	public void RemoveComment(ICadIncidentComment comment)
	{
		var cvm = _comments.FirstOrDefault(x => Equals(x.Model, comment));
		if (cvm != null)
		{
			_comments.Remove(cvm);
			// Recomputes the group's fields from the new first comment. If the group is now empty,
			// the old values are kept.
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
			DisplayAuthor = first.CommentType == CommentType.Mine ? Resources.Cad_YourCommentLabel : first.Author?.DisplayName;
			IsPriority = first.IsPriority;
			CommentType = first.CommentType;
			first.IsFirstInGroup = true;
		}
	}

	public void SetFollowingPriorityComment()
	{
		SetFinalCommentCutline(CadCommentCutlineType.Priority);
	}

	private void SetFinalCommentCutline(CadCommentCutlineType type)
	{
		// Last() throws on an empty group, so callers must only use this while the group still
		// holds comments.
		Comments.Last().CutlineType = type;
	}

	public void SetFinalComment()
	{
		SetFinalCommentCutline(IsPriority ? CadCommentCutlineType.Priority : CadCommentCutlineType.Full);
	}
}
