/*
 * A comment group exposes the time of its first comment and a comment type, the same type that
 * single comments carry.
 */
namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Comments;

#region

using System;

#endregion

/// <summary>
///   Group of comments showing all comments entered in for a certain priority and/or utc date.
/// </summary>
public interface ICadCommentGroupViewModel
  {
    DateTimeOffset FirstCommentTime { get; }

    CommentType CommentType { get; }
  }
