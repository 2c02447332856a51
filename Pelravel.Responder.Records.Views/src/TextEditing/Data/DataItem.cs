/*
 * Serializable payloads for editor items. DataItem stores an item type and a string, which holds
 * plain text for text items or the ToDtoJson output for media items, and MediaDataItem adds the
 * evidence type. EvidenceDataItem carries an evidence item reference instead of a string and,
 * unlike the other two, has no Serializable attribute.
 */
using Pelravel.Responder.Records.Services.Model.Note.Items;
using Pelravel.Responder.Records.ViewModels.Notes.Items;

namespace Pelravel.Responder.Records.Views.TextEditing.Data
{
    /// <summary>
    /// Represents an item that presents as text (or potentially a home grown <see cref="System.Windows.Documents.Inline"/>).
    /// These items can also contain <see cref="IMediaDataItem"/>.
    ///
    /// <para><see cref="IMediaDataItem"/> can be considered "rich text" and can contain additional text about the currently
    /// selected item and its media.
    /// </para>
    /// </summary>
    [System.Serializable]
    public class DataItem : IMediaDataItem
    {
        /// <summary>
        /// Gets the type of this item.
        /// </summary>
        public NoteItemType Type { get; set; }

        /// <summary>
        /// Gets the data for this item. The data can be a string or a JSON format object.
        /// </summary>
        public string Data { get; set; }
    }

    /// <summary>
    /// Serialization represntation of the evidence item.
    /// </summary>
    public class EvidenceDataItem: IMediaDataItem
    {
        /// <summary>
        /// Holds the evidence item object itself rather than a string form of it.
        /// </summary>
        public Core.Media.Evidence.IEvidenceItem EvidenceItem { get; set; }
    }

    /// <summary>
    /// Serialization representation of the <see cref="ITextMediaNoteItem"/>.
    /// This class has data that can contain both the text and/or rich text inside the text body,
    /// as well as image and evidence information.
    ///
    /// <para>The type of an item maps to its specific media implementation, there is not one
    /// single property that represents all items.
    /// </para>
    /// </summary>
    [System.Serializable]
    public class MediaDataItem : DataItem
    {
        /// <summary>
        /// Gets the type of evidence for an item.
        /// </summary>
        public Core.Media.Evidence.EvidenceType EvidenceType { get; set; }
    }
}
