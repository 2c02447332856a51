using System;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Cad.ViewModels
{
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
