/*
 * Carries the timestamp of the first entry on a new day and marks itself with CommentType.Date, so
 * comment lists can tell date headers apart from comment and status entries.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Cad.ViewModels
{
    /// <summary>
    /// The date shown when there are comments or statuses from a new date.
    /// </summary>
    public class CadIncidentCommentDateGroupViewModel : ViewModelBase, ICadCommentGroupViewModel
    {
        public CadIncidentCommentDateGroupViewModel(DateTimeOffset whenEntered)
        {
            FirstCommentTime = whenEntered;
            CommentType = CommentType.Date;
        }
        public DateTimeOffset FirstCommentTime { get; }

        public CommentType CommentType { get; }
    }
}
