/*
 * A serializable note item model: its item type plus its content as a string, either plain text or
 * JSON.
 */
using Pelravel.Responder.App.Services.Records.Model.Note.Items;

namespace Pelravel.Responder.App.Views.Records.TextEditing.Data
{
   
    [Serializable]
    public class DataItem : IMediaDataItem
    {
        public NoteItemType Type { get; set; }
        public string Data { get; set; }
    }
}
