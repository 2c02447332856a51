/*
 * Exposes a node's child fields as a read-only collection.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form;

public interface IHasFieldChildren
{
    IReadOnlyCollection<IField> Children { get; }
}
