/*
 * Holds one comment's display values, copied from the model in the constructor and not refreshed
 * afterwards. Ownership comes from comparing the current user's key with the author's key: a match
 * marks the comment Mine and shows the own-comment label instead of the author's name. The group
 * and the model are kept so the comment can remove itself from its group, and Destroy clears both.
 */
using System;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Comments;

public class CadIncidentCommentViewModel : BaseViewModel, ICadCommentViewModel, IDestructible
{
    private string? _comment;
    private ICadPersonnel? _author;
    private string? _displayAuthor;
    private string? _callSign;
    private DateTimeOffset _whenEntered;
    private CadIncidentCommentGroupViewModel? _group;
    private ICadIncidentComment? _model;
    private CommentType _commentType;
    private bool _isPriority;
    private bool _isNew;
    private CadCommentCutlineType _cutlineType;
    private bool _isFirst;

    public CadIncidentCommentViewModel(CadIncidentCommentGroupViewModel? group, ICadIncidentComment comment,
        ICadService cadService, bool isNew)
    {
        _group = group;
        _model = comment;
        Comment = comment.Comment;
        CallSign = comment.CallSign;
        WhenEntered = comment.WhenEntered;
        Author = comment.Author;
        // Equal keys, including both keys missing, give Mine; DisplayAuthor depends on this, so
        // this line must run first.
        CommentType = Equals(cadService.CurrentUser?.Key, comment.Author?.Key) ? CommentType.Mine : CommentType.Other;
        DisplayAuthor = CommentType == CommentType.Mine ? Resources.Cad_YourCommentLabel : Author?.DisplayName;
        IsPriority = comment.IsPriority;
        IsNew = isNew;
    }

    public ICadCommentGroupViewModel? Group => _group;

    public ICadIncidentComment? Model => _model;

    public string? Comment
    {
        get => _comment;
        private set => SetProperty(ref _comment, value);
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

    public string? CallSign
    {
        get => _callSign;
        private set => SetProperty(ref _callSign, value);
    }

    public DateTimeOffset WhenEntered
    {
        // The time is stored as received and converted to local time on every read.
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
    /// Must run before Destroy, which clears the group and model used here; without a group nothing
    /// happens.
    /// </summary>
    public void RemoveFromGroup()
    {
        var comment = Model;
        _group?.RemoveComment(comment!);
    }

    public void Destroy()
    {
        _group = null;
        _model = null;
    }
}
