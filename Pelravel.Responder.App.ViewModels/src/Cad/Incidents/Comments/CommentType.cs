/*
 * Comment kinds: Date, Mine or Other, used by both comments and comment groups.
 */
namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Comments;

public enum CommentType
  {
    Date,
    Mine,
    Other
  }
