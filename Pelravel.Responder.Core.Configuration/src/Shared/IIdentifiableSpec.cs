/*
 * Gives every spec a Name and a Label, both declared as non-nullable strings.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared;

public interface IIdentifiableSpec
{
	string Name { get; }

	string Label { get; }
}
