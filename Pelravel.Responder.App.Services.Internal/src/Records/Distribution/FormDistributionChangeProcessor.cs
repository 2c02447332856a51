/*
 * Handles form change notices. The base class drives the steps, and this class supplies the key,
 * download, update, delete and finalize steps, passing each result to the download handler. Every
 * change runs inside the comms concurrency service's synchronisation for that form id, through the
 * private concurrency class.
 */
using System.Net;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Records.Services.Form.Comms;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.App.Services.Internal.Records.Distribution;

public class FormDistributionChangeProcessor : BaseKeyedDownloadDistributionChangeProcessor<FormKey, FormResponse>
{
   /// <summary>
   /// Sent as the accept version on every GetFormV3Async request.
   /// </summary>
   public const string AcceptVersion = "3.0.0";

   private readonly ILogger<FormDistributionChangeProcessor> _logger;
   private readonly IDownloadFormHandler _handler;
   private readonly IFactory<IRecordsClient> _clientFactory;
   private readonly FormDistributionConcurrency _concurrency;
   /// <summary>
   /// Each access creates a new client from the factory.
   /// </summary>
   private IRecordsClient Client => _clientFactory.Create();

   public FormDistributionChangeProcessor(
      ILogger<FormDistributionChangeProcessor> logger,
      IDownloadFormHandler handler,
      IFormCommsConcurrencyService commsConcurrencyService,
      IFactory<IRecordsClient> clientFactory) :
      base(logger, Core.Distribution.Change.ResourceType.Form, ItemType.Form)
   {
      _logger = logger;
      _handler = handler;
      _concurrency = new FormDistributionConcurrency(commsConcurrencyService);
      _clientFactory = clientFactory;
   }

   protected override void PopulateConcurrency(ChangeProcessorContext context)
   {
      context.Concurrency = _concurrency;
   }

   protected override FormKey ExtractKey(Core.Distribution.Change.ChangeDetails changeDetails)
   {
      // Both values come from the notice's additional properties "id" and "ccRmsName".
      var formId = changeDetails.GetAdditionalPropertyString("id");
      var rmsName = changeDetails.GetAdditionalPropertyString("ccRmsName");
      return new FormKey(formId, rmsName);
   }

   protected override async Task<FormResponse> DownloadDtoAsync(FormKey key, CancellationToken cancellationToken)
   {
      var formId = key.Id;
      // The handler is told before the request, and the workflow it returns is passed to the
      // server call.
      var workflow = await _handler.OnPendingFormDownloadAsync(formId, cancellationToken);
      try
      {
         return (await Client.GetFormV3Async(key.RmsName, formId, workflow, AcceptVersion, cancellationToken)).Result;
      }
      catch (ApiException e) when (e.StatusCode is HttpStatusCode.NotFound or HttpStatusCode.Gone)
      {
         await _handler.HandleServerAccessDeniedAsync(formId, cancellationToken);
         throw;
      }
      catch (Exception)
      {
         await _handler.OnErrorDownloadingAsync(formId, cancellationToken);
         throw;
      }
   }

   protected override async Task UpdateModelAsync(FormKey key, FormResponse dto, DateTimeOffset? expiryDate, CancellationToken cancellationToken)
   {
      await _handler.HandleDownloadedFormAsync(dto, cancellationToken);
   }

   protected override Task DeleteModelAsync(FormKey key, CancellationToken cancellationToken)
   {
      return _handler.HandleServerDeleteAsync(key.Id, cancellationToken);
   }

   /// <summary>
   /// Both finalize steps wait until the handler has saved the form.
   /// </summary>
   protected override Task FinalizeUpdateAsync(FormKey key, CancellationToken cancellationToken)
   {
      return _handler.WaitUntilSaved(key.Id, cancellationToken);
   }

   protected override Task FinalizeDeleteAsync(FormKey key, CancellationToken cancellationToken)
   {
      return _handler.WaitUntilSaved(key.Id, cancellationToken);
   }

   private class FormDistributionConcurrency : StandardChangeConcurrency
   {
      private readonly IFormCommsConcurrencyService _concurrencyService;

      public FormDistributionConcurrency(IFormCommsConcurrencyService concurrencyService)
      {
         _concurrencyService = concurrencyService;
         IncludePrepareInSynchronised = true;
      }

      public override Task RunSynchronisedAsync(Func<ChangeProcessorContext, Task> action, ChangeProcessorContext context)
      {
         var formId = context.Id;
         // The form id is taken from the outer context. The base's synchronised step is wrapped in
         // the comms service's synchronisation for that id, using the context's cancellation
         // token.
         return base.RunSynchronisedAsync(context => _concurrencyService.RunSynchronisationAsync(formId, token => action(context), context.CancellationToken), context);
      }
   }
}
