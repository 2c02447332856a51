/*
 * Contact and delivery details for a victim receipt; every text value here may be null.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IVictimReceiptMetaData
{
	string? CaseNumber { get; }

	string? Telephone { get; }

	string? Email { get; }

	string? Id { get; }

	bool UseEmail { get; }

	bool UseWebPortal { get; }
}
