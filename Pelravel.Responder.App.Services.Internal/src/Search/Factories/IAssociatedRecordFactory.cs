/*
 * Builds one associated-records model from either of two DTO collections, the search gateway's or
 * the records gateway's.
 */
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.App.Services.Internal.Search.Factories;

public interface IAssociatedRecordFactory
{
    IAssociatedRecords Create(ICollection<Core.GatewayClients.Generated.Search.AssociatedRecord> associatedRecordDtos);

    IAssociatedRecords Create(ICollection<AssociatedRecord> associatedRecordDtos);
}
