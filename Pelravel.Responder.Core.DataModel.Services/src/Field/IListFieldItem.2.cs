namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Text;

/// <summary>
///     An item contained in an <see cref="IListField" />
/// </summary>
public interface IListFieldItem : ICompositeField
{
    /// <summary>
    ///     The label for the item
    /// </summary>
    IDynamicLabel Title { get; }

    /// <summary>
    ///     The subtitle of the item that is generally blank until the item is populated
    /// </summary>
    IDynamicLabel Subtitle { get; }

    /// <summary>
    ///     Label that represents any associations that this item has, can be empty
    /// </summary>
    IReadOnlyList<IListItemAssociation> Associations { get; }

    /// <summary>
    ///     Event that is raised when the item has requested a delete.
    /// </summary>
    event EventHandler DeleteRequested;

    void Delete();
}
