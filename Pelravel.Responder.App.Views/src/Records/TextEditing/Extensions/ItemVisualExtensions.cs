/*
 * Turns editor visuals into DataItem models for change tracking and answers offset and point hit
 * tests on text lines. Text visuals yield their whole text or a slice of it. Media visuals yield
 * their item as JSON with its evidence type, and any other visual throws NotSupportedException.
 */
using System.Windows;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.App.Views.Records.TextEditing.Data;
using Pelravel.Responder.App.Views.Records.TextEditing.Models;
using Pelravel.Responder.App.Views.Records.TextEditing.Visuals;
using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.App.Views.Records.TextEditing.Extensions;
public static class ItemVisualExtensions
{
    /// <summary>
    /// For media visuals the range is ignored and the whole item is captured.
    /// </summary>
    public static DataItem ToItemModel(this BaseItemVisual visual, TextRange range)
    {
        return visual switch
        {
            TextItemVisual textItem => textItem.ToItemModel(range),
            MediaItemVisual mediaItem => mediaItem.ToItemModel(),
            _ => throw new NotSupportedException()
        };
    }

    public static DataItem ToItemModel(this BaseItemVisual visual)
    {
        return visual switch
        {
            TextItemVisual textItem => textItem.ToItemModel(),
            MediaItemVisual mediaItem => mediaItem.ToItemModel(),
            _ => throw new NotSupportedException()
        };
    }

    public static DataItem ToItemModel(this TextItemVisual visual, TextRange range)
    {
        // Uses the normalised range, so text hello with range (4, 1) gives Substring(1, 3), which
        // is ell; a range beyond the text throws ArgumentOutOfRangeException.
        return new DataItem { Data = visual.Text.Substring(range.MinOffset, range.Length), Type = visual.Item.Type };
    }

    public static DataItem ToItemModel(this TextItemVisual visual)
    {
        return new DataItem { Data = visual.Text, Type = visual.Item.Type };
    }

    /// <summary>
    /// Data holds the item's DTO JSON, and EvidenceType comes from the underlying evidence item.
    /// </summary>
    public static MediaDataItem ToItemModel(this MediaItemVisual visual)
    {
        return new MediaDataItem
        {
            Data = visual.Item.ToDtoJson(),
            EvidenceType = visual.Item.BaseEvidenceItem.EvidenceItem.EvidenceType,
            Type = visual.Item.Type
        };
    }
}

public static class TextLineVisualExtensions
{
    /// <summary>
    /// Half-open: a line from 10 to 20 contains 10 but not 20.
    /// </summary>
    public static bool Contains(this ITextLineVisual line, int offset)
    {
        return offset >= line.StartOffset && offset < line.EndOffset;
    }

    public static bool Contains(this ITextLineVisual line, Point position)
    {
        return line.Bounds.Contains(position);
    }

    /// <summary>
    /// True when either end lies inside the line or the span covers the whole line. For a line from
    /// 10 to 20, span 5 to 25 intersects, while 20 to 25 does not, because 20 falls outside the
    /// half-open line.
    /// </summary>
    public static bool Intersects(this ITextLineVisual line, int startOffset, int endOffset)
    {
        return line.Contains(startOffset) || line.Contains(endOffset) || (startOffset <= line.StartOffset && endOffset >= line.EndOffset);
    }
}
