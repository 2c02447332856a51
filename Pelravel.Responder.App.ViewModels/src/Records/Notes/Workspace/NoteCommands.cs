/*
 * Gives a note's view three commands: mark it done, mark it to do, and copy its server id to the
 * clipboard. It also exposes an IsToDo value that follows the note. Initialize must run before
 * anything else, since every member reads the note, and Destroy removes the IsToDoChanged handler.
 * Each command is built on first read and logs its user action with the note added as a scope.
 */
using System;
using Pelravel.Responder.App.Services.Records.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Workspace;

public class NoteCommands : BaseLoggingViewModel, IParameterizedViewModel<INote>, IDestructible
{
    private INote _note;
    private ActionCommandBase _markAsDoneCommand;
    private ActionCommandBase _markAsToDoCommand;
    private ActionCommandBase _copyNoteIdCommand;

    public NoteCommands(ILogger<NoteCommands> logger, IUiContext uiContext) : base(logger, uiContext)
    {
    }

    public void Initialize(INote model)
    {
        _note = model;
        _note.IsToDoChanged += NoteOnIsToDoChanged;
    }

    /// <summary>
    /// The note owns the to-do state; this handler only raises IsToDo again so bindings read the
    /// new value.
    /// </summary>
    private void NoteOnIsToDoChanged(object? sender, EventArgs e)
    {
        RaisePropertyChanged(nameof(IsToDo));
    }

    public bool IsToDo => _note.IsToDo;

    public System.Windows.Input.ICommand MarkAsDoneCommand => _markAsDoneCommand ??=
        CreateCommand(Infrastructure.ViewModels.Logging.UserAction.NoteCommandChangeTodoToDone, MarkAsDone)
            .WithAdditionalScopes(s => s.Note(_note));

    public System.Windows.Input.ICommand MarkAsToDoCommand => _markAsToDoCommand ??=
        CreateCommand(Infrastructure.ViewModels.Logging.UserAction.NoteCommandChangeDoneToTodo, MarkAsToDo)
            .WithAdditionalScopes(s => s.Note(_note));

    public System.Windows.Input.ICommand CopyNoteIdCommand => _copyNoteIdCommand ??=
        CreateCommand(Infrastructure.ViewModels.Logging.UserAction.NoteCommandCopyNoteId, CopyNoteId)
            .WithAdditionalScopes(s => s.Note(_note));


    /// <summary>
    /// OverrideToDo(false) marks the note as done. MarkAsToDo passes true to reverse it.
    /// </summary>
    private void MarkAsDone()
    {
        _note.OverrideToDo(false);
    }

    private void MarkAsToDo()
    {
        _note.OverrideToDo(true);
    }

    private void CopyNoteId()
    {
        // Copies the note's ServerId, not its ClientId.
        _uiContext.ClipboardManager.SetText(_note.ServerId, true);
    }

    public void Destroy()
    {
        _note.IsToDoChanged -= NoteOnIsToDoChanged;
    }
}
