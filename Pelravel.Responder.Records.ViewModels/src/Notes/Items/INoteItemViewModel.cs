using System;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System.Collections.Generic;
using System.Collections.Specialized;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Records.Services.Model.Note.Items;

namespace Pelravel.Responder.Records.ViewModels.Notes.Items
{
    /// <summary>
    /// ViewModel for NoteItems.
    /// </summary>
    public interface INoteItemViewModel : IDestructible
    {
        /// <summary>
        /// The wrapped NoteItem services model.
        /// </summary>
        INoteItem Item { get; }

        /// <summary>
        /// The NoteItemType.
        /// </summary>
        NoteItemType Type { get; }

        /// <summary>
        /// Delete the item from the underlaying collection (e.g. Note Item collection, Items Gallery collection)
        /// </summary>
        void Delete();

        /// <summary>
        /// Serializes NoteItemViewModel to its JSON DTO representation.
        /// </summary>
        /// <returns></returns>
        string ToDtoJson();
    }

    /// <summary>
    /// ViewModel for a collection of NoteItemViewModels.
    /// </summary>
    public interface INoteItemViewModelCollection : IEnumerable<INoteItemViewModel>, INotifyCollectionChanged
    {
        /// <summary>
        /// Creates a new NoteItemViewModel for some text.
        /// </summary>
        /// <param name="index">The index to insert the new ViewModel into.</param>
        /// <param name="text">The text to insert.</param>
        /// <returns>A NoteItemViewModel for this NoteItem.</returns>
        INoteItemViewModel InsertText(int index, string text);

        /// <summary>
        /// Creates a new NoteItemViewModel for some evidence.
        /// </summary>
        /// <param name="index">The index to insert the new ViewModel into.</param>
        /// <param name="media">The media to insert.</param>
        /// <returns>A NoteItemViewModel for this NoteItem.</returns>
        INoteItemViewModel InsertMedia(int index, IEvidenceItem media);

        /// <summary>
        /// Creates a new NoteItemViewModel for some evidence.
        /// </summary>
        /// <param name="index">The index to insert the new ViewModel into.</param>
        /// <param name="mediaJsonDto">The media JSON DTO to insert.</param>
        /// <param name="type">The type of media to insert.</param>
        /// <returns>A NoteItemViewModel for this NoteItem.</returns>
        INoteItemViewModel InsertMediaJsonDto(int index, string mediaJsonDto, EvidenceType type);

        /// <summary>
        /// The number of items in the collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets or sets the item at the given index.
        /// </summary>
        INoteItemViewModel this[int index] { get; set; }

        /// <summary>
        /// Gets the index of the given item.
        /// </summary>
        int IndexOf(INoteItemViewModel item);

        /// <summary>
        /// Inserts an item at the given index.
        /// </summary>
        void Insert(int index, INoteItemViewModel item);

        /// <summary>
        /// Adds an item to the end of the collection.
        /// </summary>
        void Add(INoteItemViewModel item);

        /// <summary>
        /// Removes the given item.
        /// </summary>
        bool Remove(INoteItemViewModel item);

        /// <summary>
        /// Removes the item at the given index.
        /// </summary>
        void RemoveAt(int index);

        /// <summary>
        /// Removes all items.
        /// </summary>
        void Clear();

        /// <summary>
        /// Whether the collection contains the given item.
        /// </summary>
        bool Contains(INoteItemViewModel item);
    }
}
