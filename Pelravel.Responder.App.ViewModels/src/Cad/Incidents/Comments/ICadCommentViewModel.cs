/*
 * A single incident comment with its text, entry time, type and the group it belongs to. It is
 * destructible.
 */
namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Comments;

using System;
using Infrastructure.ViewModels.MvvmSupport;

/// <summary>
///   A comment about an incident
/// </summary>
public interface ICadCommentViewModel : IDestructible
  {
    ICadCommentGroupViewModel Group { get; }

    DateTimeOffset WhenEntered { get; }

    CommentType CommentType { get; }

    string Comment { get; }
  }
