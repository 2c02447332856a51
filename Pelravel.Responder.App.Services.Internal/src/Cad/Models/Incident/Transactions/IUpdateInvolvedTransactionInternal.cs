/*
 * The internal side of the edit transactions of an involved person or vehicle, which the grouped
 * transactions create one of for each involved item.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Transactions;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident.Transactions;

public interface IUpdatePersonTransactionInternal : IUpdatePersonTransaction, IPendingTransactionInternal
{
}

public interface IUpdateVehicleTransactionInternal : IUpdateVehicleTransaction, IPendingTransactionInternal
{
}
