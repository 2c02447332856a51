/*
 * Declares a list binding whose contents path may be null.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

public interface IListBinding : IBinding
{
	string? ListContentsPath { get; }
}
