/*
 * Reacts to distribution changes for a single form. The key is built from the change's id and
 * canonicalized category. Before the download the handler marks the form pending, and a failed
 * download is marked as an error. A downloaded form goes to the handler together with its expiry,
 * and a server delete is passed to the handler directly. Finishing either an update or a delete
 * waits until the handler reports the form saved. Every change context gets the one shared
 * concurrency wrapper, so the synchronised work for a form runs inside the form comms concurrency
 * service under that form's id.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Comms;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Records.Services.Internal.Logging;
using Pelravel.Responder.Records.Services.Internal.Services.Form.Comms;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Records.Services.Internal.Distribution;

/// <summary>
/// The processor for handling distribution changes to a individual Form.
/// </summary>
public class FormDistributionChangeProcessor : BaseKeyedDownloadDistributionChangeProcessor<FormKey, Form>
{
    /// <summary>
    /// The version acceptance of the spec.
    ///
    /// 1.0.0 -> 1.0.4: first version of definitions that provide distributable forms, and include the formCategory output that we now require for keying demultiplexing
    /// 1.0.4 -> 1.0.5: safeAddress included
    /// 2.0.0: Distribution message now includes type
    /// </summary>
    public const string AcceptVersion = "2.0.0";

    private readonly ILogger<FormDistributionChangeProcessor> _logger;
    private readonly IDownloadFormHandler _handler;
    private readonly FormDistributionConcurrency _concurrency;
    private readonly IFactory<Core.GatewayClients.Generated.Records.IRecordsClient> _clientFactory;
    /// <summary>
    /// Each access calls Create on the factory, so each download asks the factory for a client
    /// instead of holding one.
    /// </summary>
    private Core.GatewayClients.Generated.Records.IRecordsClient Client => _clientFactory.Create();

    /// <summary>
    /// Initializes a new instance of the <see cref="FormDistributionChangeProcessor"/> class.
    /// </summary>
    /// <param name="logger"></param>
    /// <param name="handler"></param>
    /// <param name="commsConcurrencyService"></param>
    public FormDistributionChangeProcessor(
        ILogger<FormDistributionChangeProcessor> logger,
        IDownloadFormHandler handler,
        IFormCommsConcurrencyService commsConcurrencyService,
        IFactory<Core.GatewayClients.Generated.Records.IRecordsClient> clientFactory)
        : base(logger, Core.Distribution.Change.ResourceType.form, ItemType.Form)
    {
        _logger = logger;
        _handler = handler;
        // Built once here and given to every context by PopulateConcurrency, so all form changes
        // handled by this processor share it.
        _concurrency = new FormDistributionConcurrency(commsConcurrencyService);
        _clientFactory = clientFactory;
    }

    /// <inherit-doc />
    protected override void PopulateConcurrency(ChangeProcessorContext context)
        => context.Concurrency = _concurrency;

    /// <inherit-doc />
    protected override FormKey ExtractKey(ChangeDetails changeDetails)
    {
        // Both values come from the change's additional properties. FormKey canonicalizes the
        // category: a value that parses case-insensitively as a FormCategory member is stored as
        // that member's enum member value, and any other value is kept as received.
        var id = changeDetails.GetAdditionalPropertyString("id");
        var category = changeDetails.GetAdditionalPropertyString("formCategory");
        return new FormKey(id, category);
    }
    /// <inherit-doc />
    protected override async Task<Form> DownloadDtoAsync(FormKey key, CancellationToken cancellationToken)
    {
        // The form is marked pending before the request. This call sits outside the try, so a
        // failure here skips the error mark.
        await _handler.OnPendingFormDownloadAsync(key.ID, cancellationToken);
        try
        {
            // The category is sent with the id on the request, and the returned DTO is the Result
            // of the awaited response.
            return (await Client.RetrieveFormAsync(key.ID, key.Category, cancellationToken)).Result;
        }
        catch (Exception)
        {
            // Any failure, cancellation included, moves the form to the re-attemptable error state
            // before the exception is rethrown unchanged.
            await _handler.OnErrorDownloadingAsync(key.ID, cancellationToken);
            throw;
        }
    }

    /// <inherit-doc />
    protected override async Task UpdateModelAsync(FormKey key, Form dto, DateTimeOffset? expiryDate, CancellationToken cancellationToken)
    {
        // The expiry is recorded before the downloaded form is processed and saved.
        await _handler.HandleFormExpiryAsync(key.ID, expiryDate, cancellationToken);
        await _handler.HandleDownloadedFormAsync(dto, cancellationToken);
    }

    /// <inherit-doc />
    protected override Task DeleteModelAsync(FormKey key, CancellationToken cancellationToken)
        => _handler.HandleServerDeleteAsync(key.ID, cancellationToken);

    /// <inherit-doc />
    protected override Task FinalizeUpdateAsync(FormKey key, CancellationToken cancellationToken)
        => _handler.WaitUntilSaved(key.ID, cancellationToken);

    /// <inherit-doc />
    protected override Task FinalizeDeleteAsync(FormKey key, CancellationToken cancellationToken)
        => _handler.WaitUntilSaved(key.ID, cancellationToken);

    /// <summary>
    /// The FormDistributionConcurrency custom the FormCommsConcurrency to wrap the sync actions.
    /// </summary>
    private class FormDistributionConcurrency : StandardChangeConcurrency
    {
        private readonly IFormCommsConcurrencyService _concurrencyService;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormDistributionConcurrency"/> class.
        /// </summary>
        /// <param name="concurrencyService"></param>
        public FormDistributionConcurrency(IFormCommsConcurrencyService concurrencyService)
        {
            _concurrencyService = concurrencyService;
            // Set in the constructor, so the flag is already in place before the instance is given
            // to any context.
            IncludePrepareInSynchronised = true;
        }

        /// <inheritdoc/>
        public override Task RunSynchronisedAsync(Func<ChangeProcessorContext, Task> action, ChangeProcessorContext context)
        {
            // The form id is read once from the outer context. The wrapped delegate runs the
            // original action inside RunSynchronisationAsync for that id, using the context's
            // cancellation token. The token the service hands to the callback is not passed on to
            // the action.
            var formId = context.Id;
            return base.RunSynchronisedAsync(
                (context) => _concurrencyService.RunSynchronisationAsync(
                    formId,
                    (token) => action(context),
                    context.CancellationToken),
                context);
        }
    }
}
