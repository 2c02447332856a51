/*
 * Dialog that edits one note's description. OnShown requires an INote under "Note" and pre-fills
 * the text from it. The set command writes the text back, storing null for empty or
 * whitespace-only input, and closes the dialog.
 */
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Records.Notes;

public class NoteSetDescriptionDialogViewModel : BaseDialogViewModel
{
    private INote _note;
    private string _description;
    private ICommand _setDescriptionCommand;


    public NoteSetDescriptionDialogViewModel(ILogger<NoteSetDescriptionDialogViewModel> logger, IUiContext uiContext) :
        base(logger, uiContext)
    {
    }

    public INote Note
    {
        get => _note;
        private set => SetProperty(ref _note, value);
    }

    public string Description
    {
        get => _description;
        set => SetProperty(ref _description, value);
    }

    public ICommand SetDescriptionCommand => _setDescriptionCommand ??=
        CreateCommand(UserAction.NoteEditingSetDescriptionRequested, SetDescription);

    private void SetDescription()
    {
        // Blank input clears the description: "   " becomes null, while "Scene" is kept exactly as
        // typed, with no trimming.
        string description = string.IsNullOrWhiteSpace(Description) ? null : Description;

        // The note changes only when the command runs; closing without it leaves the note
        // unchanged.
        Note.SetDescription(description);
        Close();
    }

    public override void OnShown(NavigationParameters p)
    {
        base.OnShown(p);

        Title = Resources.Notes_SetDescription;
        // Read on every show, so a reused dialog instance always edits the note passed this time.
        Note = p.Get<INote>("Note");
        Description = Note.Description;
    }
}
