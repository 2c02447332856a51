/*
 * Builds per-entity workflow objects, pairing a search with an optional victim receipt workflow
 * according to the master entity kind. The constructor reads the search settings once and creates
 * a single pending task runner from them; every search this factory makes is registered with that
 * one shared runner. Create does the type mapping, and CreateFactory defers it so each call to the
 * returned delegate builds fresh objects.
 */
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Internal.Context;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Entity
{
    public class EntityWorkflowFactory : IEntityWorkflowFactory
    {
        private readonly IPendingTaskRunner _entitySearchPendingTaskRunner;
        private readonly IFactory<IInternalEntitySearch> _searchFactory;
        private readonly IFactory<IInternalVictimReceiptWorkflow> _victimReceiptFactory;

        public EntityWorkflowFactory(IFactory<IInternalEntitySearch> searchFactory,
            IFactory<IInternalVictimReceiptWorkflow> victimReceiptFactory,
            IPendingTaskRunnerFactory pendingTaskRunnerFactory,
            IOptions<EntitySearchSettings> entitySearchSettingsOptions)
        {
            _searchFactory = searchFactory;
            _victimReceiptFactory = victimReceiptFactory;

            var entitySearchSettings = entitySearchSettingsOptions.Value;

            // Built once per factory instance, so all searches from this factory share the same
            // runner configuration and queue.
            _entitySearchPendingTaskRunner =
                pendingTaskRunnerFactory.Create(entitySearchSettings.RmsSearchRunner);
        }

        public IInternalEntityWorkflow? Create(MasterEntity? masterEntity)
        {
            // A null kind yields no workflow rather than an exception.
            if (masterEntity == null)
            {
                return null;
            }

            switch (masterEntity.Value)
            {
                // These kinds get no workflow at all, the same result as a null kind.
                case MasterEntity.Narrative:
                case MasterEntity.Note:
                case MasterEntity.Incident:
                case MasterEntity.Location:
                    return null;
                // Person and Property both get a search plus a new victim receipt workflow.
                case MasterEntity.Person:
                    IInternalEntitySearch search = CreateEntitySearch();
                    IInternalVictimReceiptWorkflow victimReceipt = _victimReceiptFactory.Create();
                    return new EntityWorkflow(search, victimReceipt);
                // Vehicle and Organization get a search only, with no receipt workflow.
                case MasterEntity.Vehicle:
                case MasterEntity.Organization:
                    IInternalEntitySearch warrantSearch = CreateEntitySearch();
                    return new EntityWorkflow(warrantSearch, null);
                case MasterEntity.Property:
                    IInternalEntitySearch propertySearch = CreateEntitySearch();
                    IInternalVictimReceiptWorkflow propertyReceipt = _victimReceiptFactory.Create();
                    return new EntityWorkflow(propertySearch, propertyReceipt);
                // Any enum value not listed above, such as one added later or cast from an
                // undefined integer, fails here.
                default:
                    throw new ArgumentOutOfRangeException(nameof(masterEntity), masterEntity, null);
            }
        }

        private IInternalEntitySearch CreateEntitySearch()
        {
            IInternalEntitySearch search = _searchFactory.Create();

            // The search is added to the shared runner before it is handed out, so no search from
            // this factory exists outside the runner.
            _entitySearchPendingTaskRunner.Add(search);

            return search;
        }

        public Func<IInternalEntityWorkflow?> CreateFactory(MasterEntity? masterEntity)
        {
            // The kind is captured now, but Create runs on every call of the delegate, so each
            // call builds a new workflow and registers another search.
            return () => Create(masterEntity);
        }
    }
}
