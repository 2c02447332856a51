/*
 * Ordered, observable collection of a note's item view models. The insert methods build a new note
 * item from text, from a media item or from a serialised media payload, add it at the given index
 * and return its view model. The list members rearrange existing view models directly. Views
 * follow every change through collection-changed notifications.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

/// <summary>
/// Interface for an ordered collection of NoteItemViewModels.
/// </summary>
public interface INoteItemViewModelCollection
    : IEnumerable<INoteItemViewModel>,
        INotifyCollectionChanged
{
    /// <summary>
    /// Reference to the parent of this NoteItemViewModelCollection.
    /// This Note does not hold the NoteItemGroup that this collection is based off of,
    /// but the this does allow adding items to the referenced NoteItemGroup's NoteItemCollection.
    /// </summary>
    INote Parent { get; }

    /// <summary>
    /// Reference to a collection of all media used within this Note.
    /// </summary>
    EvidenceItemCollection Media { get; }

    #region NoteItem insertion

    /// <summary>
    /// Inserts a new INoteItem of text.
    /// </summary>
    INoteItemViewModel InsertText(int index, string text);

    /// <summary>
    /// Inserts a new INoteItem of media.
    /// The source media (some IEvidenceItem) is copied to a MagicMode managed location, and all other
    /// references to the media are updated to point to the new copy.
    /// </summary>
    INoteItemViewModel InsertMedia(int index, IEvidenceItem media);

    /// <summary>
    /// Inserts a new INoteItem of media.
    /// The source media (some IEvidenceItem) is copied to a MagicMode managed location, and all other
    /// references to the media are updated to point to the new copy.
    /// </summary>
    INoteItemViewModel InsertMediaJsonDto(int index, string mediaJsonDto, EvidenceType type);

    #endregion

    int Count { get; }

    /// <summary>
    /// Gives positional read and write access to the items, matching the indexes used by the insert
    /// methods.
    /// </summary>
    INoteItemViewModel this[int index] { get; set; }

    int IndexOf(INoteItemViewModel item);

    void Insert(int index, INoteItemViewModel item);

    /// <summary>
    /// Add and Insert take view models that already exist, whereas the insert methods above also
    /// create the underlying note item.
    /// </summary>
    void Add(INoteItemViewModel item);

    bool Remove(INoteItemViewModel item);

    void RemoveAt(int index);

    void Clear();

    bool Contains(INoteItemViewModel item);
}
