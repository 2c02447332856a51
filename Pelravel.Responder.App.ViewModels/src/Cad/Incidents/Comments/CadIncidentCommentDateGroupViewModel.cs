/*
 * Date separator in the comment list. It holds the time it marks and always reports
 * CommentType.Date.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Comments;

public class CadIncidentCommentDateGroupViewModel : BaseViewModel, ICadCommentGroupViewModel
{
	public CadIncidentCommentDateGroupViewModel(DateTimeOffset whenEntered)
	{
		FirstCommentTime = whenEntered;
		CommentType = CommentType.Date;
	}

	public DateTimeOffset FirstCommentTime { get; }

	public CommentType CommentType { get; }
}
