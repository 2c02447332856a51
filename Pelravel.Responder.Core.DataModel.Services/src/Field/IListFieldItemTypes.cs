/*
 * Available list item types; the list is built on the first read of Types.Value.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
/// Collection of the available <see cref="IListFieldItemType"/>.
/// </summary>
public interface IListFieldItemTypes
{
	Lazy<IReadOnlyList<IListFieldItemType>> Types { get; }
}
