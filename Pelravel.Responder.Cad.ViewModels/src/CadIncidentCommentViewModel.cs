/*
 * Wraps one incident comment for display, copying its fields once at construction and keeping a
 * reference to the group it belongs to. The group later sets CutlineType and IsFirstInGroup, and
 * the comments list calls RemoveFromGroup and then Destroy when the comment is removed.
 */
using System;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Cad.ViewModels.Properties;

namespace Pelravel.Responder.Cad.ViewModels;

public class CadIncidentCommentViewModel : ViewModelBase, ICadCommentViewModel, IDestructible
{
    private string _comment;
    private ICadPersonnel _author;
    private string _displayAuthor;
    private string _callSign;
    private DateTimeOffset _whenEntered;

    private CadIncidentCommentGroupViewModel _group;
    private ICadIncidentComment _model;

    private CommentType _commentType;

    private bool _isPriority;

    private bool _isNew;

    private CadCommentCutlineType _cutlineType;
    private bool _isFirst;

    public CadIncidentCommentViewModel(
        CadIncidentCommentGroupViewModel group,
        ICadIncidentComment comment,
        ICadService cadService,
        bool isNew)
    {
        _group = group;
        _model = comment;

        Comment = comment.Comment;
        CallSign = comment.CallSign;
        WhenEntered = comment.WhenEntered;
        Author = comment.Author;

        // Keys are compared null-safely: with no current user and no author both sides are null
        // and the comment counts as Mine.
        CommentType = Equals(cadService.CurrentUser?.Key, comment.Author?.Key)
            ? CommentType.Mine
            : CommentType.Other;

        // Own comments show the localized label instead of a name; an authorless comment from
        // someone else shows null.
        DisplayAuthor = CommentType == CommentType.Mine
            ? Resources.Cad_YourCommentLabel
            : Author?.DisplayName;

        IsPriority = comment.IsPriority;

        // False for the initial load and for comments arriving while the thread is still loading.
        IsNew = isNew;
    }

    public ICadCommentGroupViewModel Group => _group;

    public ICadIncidentComment Model => _model;

    public string Comment
    {
        get => _comment;
        private set => SetProperty(ref _comment, value);
    }

    public ICadPersonnel Author
    {
        get => _author;
        private set => SetProperty(ref _author, value);
    }

    public string DisplayAuthor
    {
        get => _displayAuthor;
        private set => SetProperty(ref _displayAuthor, value);
    }

    public string CallSign
    {
        get => _callSign;
        private set => SetProperty(ref _callSign, value);
    }

    public DateTimeOffset WhenEntered
    {
        // Stored as given and converted to local time on each read.
        get => _whenEntered.ToLocalTime();
        private set => SetProperty(ref _whenEntered, value);
    }

    public CommentType CommentType
    {
        get => _commentType;
        private set => SetProperty(ref _commentType, value);
    }

    public bool IsPriority
    {
        get => _isPriority;
        private set => SetProperty(ref _isPriority, value);
    }

    public bool IsNew
    {
        get => _isNew;
        set => SetProperty(ref _isNew, value);
    }

    public CadCommentCutlineType CutlineType
    {
        get => _cutlineType;
        set => SetProperty(ref _cutlineType, value);
    }

    public bool IsFirstInGroup
    {
        get => _isFirst;
        set => SetProperty(ref _isFirst, value);
    }

    /// <summary>
    /// Does nothing after Destroy, because the group reference is cleared.
    /// </summary>
    public void RemoveFromGroup()
    {
        _group?.RemoveComment(_model);
    }

    /// <summary>
    /// Drops the group and model references; afterwards Model returns null and the comment can no
    /// longer be matched for removal.
    /// </summary>
    public void Destroy()
    {
        _group = null;
        _model = null;
    }
}
