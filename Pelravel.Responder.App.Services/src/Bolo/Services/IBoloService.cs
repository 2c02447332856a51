/*
 * Provides a DynamicData change stream of alerts keyed by string, and a snapshot of existing
 * alerts in the streaming gateway's own type.
 */
using DynamicData;
using Pelravel.Responder.App.Services.Bolo.Models;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Bolo.Services
{
    public interface IBoloService
    {
        IObservable<IChangeSet<IBolo, string>> ConnectToBoloChanges();
        IReadOnlyCollection<ExistingBolo> GetExistingBolos();
    }
}
