/*
 * Wraps a text note so a view can read and edit its text, and raises a change notification after
 * each accepted write. A placeholder satisfying the same interface lets a view bind before any
 * real item exists. When no item is held, the text reads as empty and writes are dropped.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

// ReSharper disable InconsistentNaming

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items
{
    public class NoteTextItemViewModel : BaseNoteItemViewModel<ITextNoteItem>, INoteTextItemViewModel
    {
        public NoteTextItemViewModel(ILogger<NoteTextItemViewModel> logger, IUiContext uiContext, ITextNoteItem item) : base(logger, uiContext) => Initialize(item);

        public string Text
        {
            get => _model == null ? string.Empty : _model.Text;
            set
            {
                // Without an item there is nowhere to store the text, so both the write and the
                // notification are skipped.
                if (_model != null)
                {
                    _model.Text = value;
                    RaisePropertyChanged("Text");
                }
            }
        }
        
        /// <summary>
        /// A new placeholder is built on every read, so two reads never return the same instance.
        /// </summary>
        public static INoteTextItemViewModel PlaceHolder => new PlaceholderNoteTextItemViewModel();

        /// <summary>
        /// Holds no item: Item is null, Type reports Text, serialization gives an empty string, and
        /// writes to Text are discarded.
        /// </summary>
        private class PlaceholderNoteTextItemViewModel : INoteTextItemViewModel
        {
            public void Destroy() { }
            public INoteItem Item => null;
            public NoteItemType Type => NoteItemType.Text;
            public void Delete() { }
            public string ToDtoJson() => string.Empty;
            public string Text { get => string.Empty; set { } }
        }
    }
}
