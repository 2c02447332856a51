/*
 * Comment cutline kinds, with explicit values from 0 to 2.
 */
namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Comments;

public enum CadCommentCutlineType
  {
    Partial = 0,
    Full = 1,
    Priority = 2
  }
