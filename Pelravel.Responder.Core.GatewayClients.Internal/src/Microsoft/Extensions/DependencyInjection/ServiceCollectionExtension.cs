/*
 * Registers the gateway clients: each generated client as a typed HTTP client through the standard
 * comms handlers, at the base address that the part owning its settings configures for the client's
 * interface, and behind its logging wrapper, which the interface and its factory serve (the agency
 * client has no wrapper: they serve the client itself). Evidence
 * chunks go to the links the server hands out, so that client has no base address and sends no
 * token. The streaming channel gets its dispatcher, the processor of the web socket's responses,
 * the service that sends requests and tracks the state, and the component that registers the
 * device each time the socket connects.
 */
using Pelravel.Responder.Core.GatewayClients.EvidenceStream;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.CodeTables;
using Pelravel.Responder.Core.GatewayClients.Generated.DeviceSetup;
using Pelravel.Responder.Core.GatewayClients.Generated.Distribution;
using Pelravel.Responder.Core.GatewayClients.Generated.Drive;
using Pelravel.Responder.Core.GatewayClients.Generated.Evidence;
using Pelravel.Responder.Core.GatewayClients.Generated.Location;
using Pelravel.Responder.Core.GatewayClients.Generated.Agency;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Core.GatewayClients.Generated.SerialNumbers;
using Pelravel.Responder.Core.GatewayClients.Internal.EvidenceStream;
using Pelravel.Responder.Core.GatewayClients.Internal.Logging;
using Pelravel.Responder.Core.GatewayClients.Internal.Spec;
using Pelravel.Responder.Core.GatewayClients.Internal.Streaming;
using Pelravel.Responder.Core.GatewayClients.Internal.Streaming.ResponseHandler;
using Pelravel.Responder.Core.GatewayClients.Spec;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Infrastructure.Comms.WebSocket.Processor;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    public static IServiceCollection AddGatewayClientsComponents(this IServiceCollection services)
    {
        services.AddGatewayClient<ICadClient, CadClient, LoggingCadClient>();
        services.AddGatewayClient<ICodeTablesClient, CodeTablesClient, LoggingCodeTablesClient>();
        services.AddGatewayClient<IDeviceSetupClient, DeviceSetupClient, LoggingDeviceSetupClient>();
        services.AddGatewayClient<IDistributionClient, DistributionClient, LoggingDistributionClient>();
        services.AddGatewayClient<IDriveClient, DriveClient, LoggingDriveClient>();
        services.AddGatewayClient<IEvidenceClient, EvidenceClient, LoggingEvidenceClient>();
        services.AddGatewayClient<ILocationClient, LocationClient, LoggingLocationClient>();
        services.AddGatewayClient<ILoginClient, LoginClient, LoggingLoginClient>();
        services.AddGatewayClient<INotesClient, NotesClient, LoggingNotesClient>();
        services.AddGatewayClient<IRecordsClient, RecordsClient, LoggingRecordsClient>();
        services.AddGatewayClient<ISearchClient, SearchClient, LoggingSearchClient>();
        services.AddGatewayClient<ISerialNumbersClient, SerialNumbersClient, LoggingSerialNumbersClient>();
        services.AddGatewayClient<ISpecClient, SpecClient, LoggingSpecClient>();

        services.AddHttpClient<AgencyClient>().SetBaseAddress<IAgencyClient>().AddStandardHandlers();
        services.AddTransient<IAgencyClient>(p => p.GetRequiredService<AgencyClient>());
        services.AddServiceFactory<IAgencyClient>(true);

        services.AddHttpClient<IEvidenceStreamClient, EvidenceStreamClient>().AddStandardHandlers(authenticate: false);
        services.AddServiceFactory<IEvidenceStreamClient>(true);

        services.AddSingleton<IStreamingResponseDispatcher, IStreamingResponseRegister, StreamingResponseDispatcher>();
        services.AddSingleton<IClientWebSocketResponseProcessor, StreamingWebSocketResponseProcessor>();
        services.AddSingleton<IStreamingService, StreamingService>();
        services.AddSingleton<IRequiredComponent, StreamingConnectionSetupService>();
        return services;
    }

    private static void AddGatewayClient<TInterface, TClient, TLoggingClient>(this IServiceCollection services)
        where TInterface : class where TClient : class, TInterface where TLoggingClient : class, TInterface
    {
        services.AddHttpClient<TClient>().SetBaseAddress<TInterface>().AddStandardHandlers();
        services.AddTransientWithServiceFactory<TInterface, TLoggingClient>();
    }
}
