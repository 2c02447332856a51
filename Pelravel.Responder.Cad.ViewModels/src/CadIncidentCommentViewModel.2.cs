/*
 * Presents one incident comment inside a comment group, copying its text, call sign, entry time,
 * author and priority from the comment model when it is constructed. The comment is classed as
 * Mine when the current user's key equals the author's key, and as Other otherwise. The group link
 * lets RemoveFromGroup ask the owning group to drop the underlying model, and Destroy clears the
 * group and model references.
 */
using System;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Incident.Transactions;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Cad.ViewModels
{
  public class CadIncidentCommentViewModel : ViewModelBase, ICadCommentViewModel, IDestructible
  {
    #region Properties

    private string            _comment;
    private ICadPersonnel _author;
    private string                    _callSign;
    private DateTimeOffset            _whenEntered;
    private CadIncidentCommentGroupViewModel _group;
    private ICadIncidentComment              _model;
    private CommentType                      _commentType;
    private bool                             _isPriority;
    private bool                             _isNew;
    private CadCommentCutlineType            _cutlineType;
    private bool                             _isFirst;

    #endregion

    #region Methods

    public CadIncidentCommentViewModel(CadIncidentCommentGroupViewModel group,
                                       ICadIncidentComment              comment,
                                       ICadService                      cadService,
                                       bool                             isNew)
    {
      _group       = group;
      _model       = comment;
      Comment      = comment.Comment;
      CallSign     = comment.CallSign;
      WhenEntered  = comment.WhenEntered;
      Author       = comment.Author;
      // object.Equals compares the keys null-safely; with no current user and no author, both
      // sides are null and the comment counts as Mine.
      CommentType  = Equals(cadService.CurrentUser?.Key,
                            comment.Author?.Key)
                       ? CommentType.Mine
                       : CommentType.Other;
      IsPriority   = comment.IsPriority;
      IsNew        = isNew;
    }

    public ICadCommentGroupViewModel Group => _group;

    public ICadIncidentComment Model => _model;

    public string                     Comment
    {
      get => _comment;
      private set => SetProperty(ref _comment,
                         value);
    }

    public ICadPersonnel Author
    {
      get => _author;
      private set => SetProperty(ref _author,
                         value);
    }

    public string CallSign
    {
      get => _callSign;
      private set => SetProperty(ref _callSign,
                         value);
    }

    public DateTimeOffset WhenEntered
    {
      // The offset is stored as given and converted to local time on each read; SetProperty
      // compares against the stored value, not the converted one.
      get => _whenEntered.ToLocalTime();
      private set => SetProperty(ref _whenEntered,
                         value);
    }
    public CommentType CommentType
    {
      get => _commentType;
      private set => SetProperty(ref _commentType,
                         value);
    }
    public bool IsPriority
    {
      get => _isPriority;
      private set => SetProperty(ref _isPriority,
                         value);
    }
    /// <summary>
    /// IsNew, CutlineType and IsFirstInGroup have public setters, unlike the values copied from the
    /// model, so other code can change them after construction.
    /// </summary>
    public bool IsNew
    {
      get => _isNew;
      set => SetProperty(ref _isNew,
                         value);
    }
    public CadCommentCutlineType CutlineType
    {
      get => _cutlineType;
      set => SetProperty(ref _cutlineType,
                         value);
    }
    public bool IsFirstInGroup
    {
      get => _isFirst;
      set => SetProperty(ref _isFirst,
                         value);
    }

    public void RemoveFromGroup()
    {
      // The group is handed the model object, not this view model, to remove.
      _group?.RemoveComment(_model);
    }

    #region Implementation of IDestructible

    public void Destroy()
    {
      // Once both references are null, Group and Model return null and RemoveFromGroup does
      // nothing.
      _group = null;
      _model = null;
    }

    #endregion

    #endregion
  }
}
