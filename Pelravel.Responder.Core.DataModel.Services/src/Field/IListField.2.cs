using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
///     A field that has a structured list of items that contain child value fields
/// </summary>
public interface IListField : IField, ICompositeNode<IListFieldItem>
{
    event EventHandler<IListFieldItem>? ItemAdded;
    event EventHandler<IListFieldItem>? ItemRemoved;
    IReadOnlyList<IListFieldItem> Contents { get; }
    IDynamicLabel ItemLabel { get; }
    IDynamicLabel FormTitle { get; }
    bool HasPopulatedItems { get; }
    IListFieldItem AddNewItem();
}
