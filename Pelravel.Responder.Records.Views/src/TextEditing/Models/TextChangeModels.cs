/*
 * Describes one change to the editor's item collection by its index, payload, range and kind.
 * BaseTextChange holds the shared fields, and its full constructor chains to the kind-only one so
 * ChangeType is set before the other fields. Range keeps a protected setter so subclasses can
 * widen it while merging edits. CollectionChange builds its payload from an item visual through
 * ToItemModel and spans the whole item, while Reset produces a change that carries only its kind.
 */
using System;
using Pelravel.Responder.Records.ViewModels.Notes.Items;
using Pelravel.Responder.Records.Views.TextEditing.Data;
using Pelravel.Responder.Records.Views.TextEditing.Extensions;
using Pelravel.Responder.Records.Views.TextEditing.Visuals;

namespace Pelravel.Responder.Records.Views.TextEditing.Models
{
    /// <summary>
    /// Base type for a text change, whether added, updated, deleted etc..
    /// </summary>
    public abstract class BaseTextChange
    {
        /// <summary>
        /// Creates a new instance of <see cref="BaseTextChange"/>.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="dataItem"></param>
        /// <param name="range"></param>
        /// <param name="changeType"></param>
        protected BaseTextChange(
            int index,
            DataItem dataItem,
            TextRange range,
            TextChangeType changeType) : this(changeType)

        {
            // For a CollectionChange the range passed here always spans the whole item, e.g. a
            // visual of Length 12 gives (0) to (12).
            Index = index;
            DataItem = dataItem;
            Range = range;
        }

        /// <summary>
        /// Creates a new instance of <see cref="BaseTextChange" />.
        /// </summary>
        /// <param name="changeType"></param>
        protected BaseTextChange(TextChangeType changeType)
        {
            ChangeType = changeType;
        }

        /// <summary>
        /// Gets the index of the item.
        /// </summary>
        public int Index { get; }

        /// <summary>
        /// Gets the underlying item.
        /// </summary>
        public DataItem DataItem { get; }

        /// <summary>
        /// Gets the change type.
        /// </summary>
        public TextChangeType ChangeType { get; }

        /// <summary>
        /// Gets the range.
        /// </summary>
        public TextRange Range { get; protected set; }
    }

    /// <summary>
    /// Represents a change to the collection.
    /// </summary>
    public class CollectionChange : BaseTextChange
    {
        /// <summary>
        /// Used only by Reset: Index stays 0, DataItem stays null and Range keeps the default
        /// TextRange, which is (0) to (0).
        /// </summary>
        private CollectionChange(TextChangeType changeType) : base(changeType)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="CollectionChange"/>.
        /// </summary>
        public CollectionChange(int index, BaseItemVisual itemVisual, TextChangeType changeType)
            : base(index, itemVisual.ToItemModel(), new TextRange(0, itemVisual.Length), changeType)
        {
        }

        /// <summary>
        /// Creates a reset change.
        /// </summary>
        /// <returns></returns>
        public static CollectionChange Reset()
        {
            // A Reset change has no item or meaningful index attached, so only its ChangeType
            // carries information.
            return new CollectionChange(TextChangeType.Reset);
        }
    }
}
