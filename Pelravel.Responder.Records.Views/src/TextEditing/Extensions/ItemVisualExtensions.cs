/*
 * Turns item visuals into DataItem payloads. Text visuals yield their full text or a substring of
 * it, and media visuals yield a MediaDataItem holding the result of ToDtoJson and the evidence
 * type. The two BaseItemVisual overloads dispatch on the runtime type to the typed overloads, so
 * callers holding only the base type, such as CollectionChange, still get the right payload.
 */
using System;
using Pelravel.Responder.Records.ViewModels.Notes.Items;
using Pelravel.Responder.Records.Views.TextEditing.Data;
using Pelravel.Responder.Records.Views.TextEditing.Models;
using Pelravel.Responder.Records.Views.TextEditing.Visuals;

namespace Pelravel.Responder.Records.Views.TextEditing.Extensions
{
    /// <summary>
    /// Extension method for converting visuals to a data model.
    /// </summary>
    public static class ItemVisualExtensions
    {
        /// <summary>
        /// Creates a <see cref="DataItem"/> based on a <see cref="TextRange"/>.
        /// </summary>
        /// <param name="visual"></param>
        /// <param name="range"></param>
        /// <returns></returns>
        public static DataItem ToItemModel(this BaseItemVisual visual, TextRange range)
        {
            // Overload resolution sends these calls to the TextItemVisual and MediaItemVisual
            // overloads rather than back into this method; media items ignore the range and always
            // return their whole payload.
            switch (visual)
            {
                case TextItemVisual textItem:
                    return textItem.ToItemModel(range);

                case MediaItemVisual mediaItem:
                    return mediaItem.ToItemModel();
            }

            // Reached for any other visual type and for null, since type patterns never match
            // null.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Creates a <see cref="DataItem"/> based on an item's visual representation.
        /// </summary>
        /// <param name="visual"></param>
        /// <returns>A <see cref="DataItem"/>.</returns>
        public static DataItem ToItemModel(this BaseItemVisual visual)
        {
            switch (visual)
            {
                case TextItemVisual textItem:
                    return textItem.ToItemModel();

                case MediaItemVisual mediaItem:
                    return mediaItem.ToItemModel();
            }

            throw new NotSupportedException();
        }

        /// <summary>
        /// Creates a <see cref="DataItem"/> based on an item's visual representation.
        /// </summary>
        /// <param name="visual"></param>
        /// <returns>A <see cref="DataItem"/>.</returns>
        public static DataItem ToItemModel(this TextItemVisual visual, TextRange range)
        {
            // Copies the range out of the text, e.g. Text "incident" with range (5) to (2) gives
            // MinOffset 2 and Length 3, so "cid"; a range past the end of the text makes Substring
            // throw ArgumentOutOfRangeException.
            return new DataItem()
            {
                Data = visual.Text.Substring(range.MinOffset, range.Length),
                Type = visual.Item.Type
            };
        }
        /// <summary>
        /// Creates a <see cref="DataItem"/> based on an item's visual representation.
        /// </summary>
        /// <param name="visual"></param>
        /// <returns>A <see cref="DataItem"/>.</returns>
        public static DataItem ToItemModel(this TextItemVisual visual)
        {
            return new DataItem()
            {
                Data = visual.Text,
                Type = visual.Item.Type
            };
        }

        /// <summary>
        /// Creates a <see cref="MediaDataItem"/> based on an item's visual representation.
        /// </summary>
        /// <param name="visual"></param>
        /// <returns>A <see cref="DataItem"/>.</returns>
        public static MediaDataItem ToItemModel(this MediaItemVisual visual)
        {
            // Type comes from the item, as it does for text, while EvidenceType is read from the
            // item's EvidenceItem.
            return new MediaDataItem()
            {
                Data = visual.Item.ToDtoJson(),
                EvidenceType = visual.Item.EvidenceItem.EvidenceType,
                Type = visual.Item.Type,
            };
        }
    }
}
