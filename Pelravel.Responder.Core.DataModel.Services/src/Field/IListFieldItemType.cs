/*
 * Identifier and label pair describing one kind of item a list field can add.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
/// A immutable object for storing the entity type name configured in the "csb:addOption/csb:type/csb:entity/csb:name" and the
/// label configured in the "csb:addOption/csb:label"
/// </summary>
public interface IListFieldItemType
{
	string Id { get; }

	string Label { get; }
}
