/*
 * Text note item whose Text reads and writes the wrapped model directly, plus a do-nothing
 * placeholder for places that need a text item with no model behind it.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public class NoteItemTextViewModel : BaseNoteItemViewModel<ITextNoteItem>,
                                     INoteTextItemViewModel
{
    public NoteItemTextViewModel(ILogger<NoteItemTextViewModel> logger,
                                 IUiContext uiContext) :
        base(logger, uiContext)
    {
    }

    public string Text
    {
        // With no model yet, reads return an empty string, and writes are dropped without raising
        // a change.
        get => _model == null ? string.Empty : _model.Text;
        set
        {
            if (_model != null)
            {
                _model.Text = value;
                RaisePropertyChanged(nameof(Text));
            }
        }
    }

    /// <summary>
    /// Each access returns a new placeholder. It has no item and the Text type, gives empty text
    /// and JSON, and ignores writes, Delete and Destroy.
    /// </summary>
    public static INoteTextItemViewModel PlaceHolder => new PlaceholderNoteTextItemViewModel();

    private class PlaceholderNoteTextItemViewModel : INoteTextItemViewModel
    {
        public void Destroy()
        {
        }

        public INoteItem Item => null;

        public NoteItemType Type => NoteItemType.Text;

        public void Delete() {}

        public string ToDtoJson()
        {
            return string.Empty;
        }

        public string Text { get => string.Empty; set {} }
    }
}
