/*
 * Range value with optional minimum and maximum, display text, and flags for range and
 * representability.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Value;

/// <summary>
/// Range value.
/// </summary>
public interface IRangeValue
{
	string DisplayValue { get; }

	long? Min { get; }

    long? Max { get; }

	bool IsRange { get; }

	bool IsRepresentable { get; }
}
