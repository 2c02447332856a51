/*
 * Common root of the note item view models. It wraps the model item and gives null-tolerant access
 * to its type and JSON; Delete removes the item from the model and then tears down the view model.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Records.Services.Model.Note.Items;

namespace Pelravel.Responder.Records.ViewModels.Notes.Items
{
    public abstract class BaseNoteItemViewModel<T> : ViewModelBase, INoteItemViewModel where T : INoteItem
    {
        protected readonly T _item;

        protected BaseNoteItemViewModel(T item)
        {
            _item = item;
        }

        public INoteItem Item { get { return _item; } }

        public NoteItemType Type { get { return _item?.Type ?? NoteItemType.Unknown; } }

        public string ToDtoJson()
        {
            return _item?.ToDtoJson() ?? string.Empty;
        }

        public void Delete()
        {
            _item?.Remove();
            // Destroy is virtual, so subclass teardown such as event unsubscription runs after the
            // model item has been removed.
            Destroy();
        }

        public virtual void Destroy()
        {
        }
    }
}
