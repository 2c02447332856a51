/*
 * Text note item view model that forwards Text to the wrapped text note item. A placeholder
 * instance with no item reads as empty and ignores writes.
 */
using Pelravel.Responder.Records.Services.Model.Note.Items;

namespace Pelravel.Responder.Records.ViewModels.Notes.Items;

public class NoteTextItemViewModel : BaseNoteItemViewModel<ITextNoteItem>
{
    public NoteTextItemViewModel(ITextNoteItem item)
        : base(item)
    {
    }

    private NoteTextItemViewModel()
        : base(null)
    {
    }

    public string Text
    {
        get => _item == null ? string.Empty : _item.Text;
        set
        {
            if (_item != null)
            {
                _item.Text = value;
                RaisePropertyChanged();
            }
        }
    }

    /// <summary>
    /// Each access builds a new placeholder instance.
    /// </summary>
    public static NoteTextItemViewModel PlaceHolder => new NoteTextItemViewModel();
}
