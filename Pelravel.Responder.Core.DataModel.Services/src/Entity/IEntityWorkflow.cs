/*
 * Bundles the entity search and the victim receipt workflow behind one object.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IEntityWorkflow
{
	IEntitySearch Search { get; }

	IVictimReceiptWorkflow VictimReceipt { get; }
}
