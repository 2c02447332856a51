/*
 * Records one edit for change tracking: the item index it touched, the item's content as a
 * DataItem, the affected range and the kind of change. CollectionChange captures a whole visual
 * with a range from zero to the visual's length, while Reset carries only the type.
 */
using Pelravel.Responder.App.Views.Records.TextEditing.Data;
using Pelravel.Responder.App.Views.Records.TextEditing.Extensions;

namespace Pelravel.Responder.App.Views.Records.TextEditing.Models;

public abstract class BaseTextChange
{
    protected BaseTextChange(int index, DataItem dataItem, TextRange range, TextChangeType changeType) : this(changeType)
    {
        this.Index = index;
        this.DataItem = dataItem;
        this.Range = range;
    }

    protected BaseTextChange(TextChangeType changeType)
    {
        this.ChangeType = changeType;
    }

    public int Index
    {
        get;
    }

    public DataItem DataItem
    {
        get;
    }

    public TextChangeType ChangeType
    {
        get;
    }

    /// <summary>
    /// Only derived classes can set this, so a text change can widen its range as further edits are
    /// merged in.
    /// </summary>
    public TextRange Range
    {
        get; protected set;
    }
}

public class CollectionChange : BaseTextChange
{
    private CollectionChange(TextChangeType changeType) : base(changeType){}

    public CollectionChange(int index, Visuals.BaseItemVisual itemVisual, TextChangeType changeType)
        : base(index, itemVisual.ToItemModel(), new TextRange(0, itemVisual.Length), changeType){}


    /// <summary>
    /// Index stays 0, DataItem stays null and Range is the default (0, 0).
    /// </summary>
    public static CollectionChange Reset()
    {
        return new CollectionChange(TextChangeType.Reset);
    }
}
