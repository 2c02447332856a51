/*
 * Supplies the to-do and copy-id commands for one note. Initialize stores the note and subscribes
 * to IsToDoChanged, so IsToDo raises a change notification whenever the note's flag changes. The
 * mark-as-done and mark-as-to-do commands call OverrideToDo with false and true, and the copy
 * command places the note's server id on the clipboard. Each command is created on first access
 * and cached after that, and Destroy removes the one subscription.
 */
using System;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Records.ViewModels.Workspace;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.Note;

namespace Pelravel.Responder.Records.ViewModels.Notes.Workspace
{
    public class NoteCommands : 
        LoggingBaseViewModel,
        IParameterizedViewModel<INote>,
        IDestructible
    {
        private readonly IUiContext _uiContext;

        private INote _note;

        public NoteCommands(
            ILogger<NoteCommands> logger, 
            IUiContext uiContext) : base(logger)
        {
            _uiContext = uiContext;
        }

        public void Initialize(INote model)
        {
            _note = model;

            // The handler relays the note's event as a property change, so bindings on IsToDo
            // refresh.
            _note.IsToDoChanged += NoteOnIsToDoChanged;
        }

        private void NoteOnIsToDoChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(IsToDo));
        }

        /// <summary>
        /// Reads the note directly, so the value is current even if no change event fired.
        /// </summary>
        public bool IsToDo => _note.IsToDo;

        private ActionCommand _markAsDoneCommand;
        public ActionCommand MarkAsDoneCommand =>
            _markAsDoneCommand ?? (_markAsDoneCommand = new ActionCommand(MarkAsDone));

        private ActionCommand _markAsToDoCommand;
        public ActionCommand MarkAsToDoCommand =>
            _markAsToDoCommand ?? (_markAsToDoCommand = new ActionCommand(MarkAsToDo));

        private ActionCommand _copyNoteIdCommand;
        public ActionCommand CopyNoteIdCommand =>
            _copyNoteIdCommand ?? (_copyNoteIdCommand = new ActionCommand(CopyNoteId));

        private void MarkAsDone()
        {
            // OverrideToDo(false) clears the note's to-do flag.
            _note.OverrideToDo(false);
        }

        private void MarkAsToDo()
        {
            _note.OverrideToDo(true);
        }

        private void CopyNoteId()
        {
            // Copies ServerId, not ClientId.
            _uiContext.ClipboardManager.SetText(_note.ServerId, true);
        }


        public void Destroy()
        {
            // Must use the same note that Initialize subscribed to.
            _note.IsToDoChanged -= NoteOnIsToDoChanged;
        }
    }
}
