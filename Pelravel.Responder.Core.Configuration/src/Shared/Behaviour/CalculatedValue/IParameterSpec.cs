/*
 * Declares a calculation parameter as a Path and a Value, both non-nullable strings.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;

public interface IParameterSpec
{
	string Path { get; }

	string Value { get; }
}
