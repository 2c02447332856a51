/*
 * Lists the entities configured for a master entity type, and turns the live form change stream
 * into a stream of only the forms that hold that entity type, each paired with its matching entity
 * entries. Both lookups read the maps held by IEntitiesProvider. The change stream comes from
 * IFormsService, so forms hidden from the timeline never reach it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using DynamicData;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form
{
    public class EntitiesService : IEntitiesService
    {
        private readonly IEntitiesProvider _entitiesProvider;
        private readonly IFormsService _formsService;

        public EntitiesService(
            IEntitiesProvider entitiesProvider,
            IFormsService formsService)
        {
            _entitiesProvider = entitiesProvider;
            _formsService = formsService;
        }

        public ICollection<EntityInfo> GetAvailableEntities(MasterEntity masterEntity)
        {
            // An entity type with no entry in the map yields a new empty list instead of an
            // exception from the indexer.
            if (!_entitiesProvider.AvailableEntitiesMap.ContainsKey(masterEntity))
            {
                return new List<EntityInfo>().ToList();
            }

            return _entitiesProvider.AvailableEntitiesMap[masterEntity];
        }

        public IObservable<IChangeSet<FormWithEntityInfo, string>> ConnectToEntityChanges(
            MasterEntity masterEntity)
        {
            // Filter runs before Transform, so the entity lookup is done only for forms that
            // contain the entity type.
            return _formsService
                .ConnectToFormChanges()
                .Filter(x => x.DoesFormContainEntity(masterEntity))
                .Transform(x => ToFormWithEntityInfo(x, masterEntity));
        }

        private FormWithEntityInfo ToFormWithEntityInfo(
            IForm form,
            MasterEntity masterEntity)
        {
            // Forms are matched to entity entries by name, and only entries of the requested type
            // are kept, so a form holding two entity types gives a different result for each type.
            if (_entitiesProvider.FormNameToEntityMap.TryGetValue(form.Name, out var entityInfos))
            {
                return new FormWithEntityInfo(
                    form.Id,
                    entityInfos
                        .Where(x => x.MasterEntity == masterEntity)
                        .ToList(),
                    masterEntity);
            }
            
            // A form whose name has no entry in the map gives the default value, which is passed
            // downstream as is.
            return default;
        }
    }
}
