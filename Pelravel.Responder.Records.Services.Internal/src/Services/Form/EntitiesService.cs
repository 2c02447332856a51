/*
 * Answers master-entity queries from the lazily built entity maps. It also narrows the live form
 * change stream to forms holding a given entity, pairing each form with that entity's infos taken
 * from the form-name map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DynamicData;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Records.Services.Utils;
using Pelravel.Responder.Records.Services.Model;

namespace Pelravel.Responder.Records.Services.Internal.Services.Form
{
    public class EntitiesService : IEntitiesService
    {
        private readonly IEntitiesProvider _entitiesProvider;
        private readonly IFormsService _formsService;
        
        public EntitiesService(IEntitiesProvider entitiesProvider, IFormsService formsService)
        {
            _entitiesProvider = entitiesProvider;
            _formsService = formsService;
        }

        /// <summary>
        /// For a known entity this returns the provider's own collection, not a copy; for an
        /// unknown one it returns a new empty list on each call.
        /// </summary>
        public ICollection<EntityInfo> GetAvailableEntities(MasterEntity masterEntity)
        {
            if (!_entitiesProvider.AvailableEntitiesMap.ContainsKey(masterEntity))
            {
                var entities = Enumerable.Empty<EntityInfo>().ToList();
                return entities;
            }

            return _entitiesProvider.AvailableEntitiesMap[masterEntity];
        }

        public IObservable<IChangeSet<FormWithEntityInfo, string>> ConnectToEntityChanges(MasterEntity masterEntity) 
        {
            return _formsService.ConnectToFormChanges()
                .Filter(x => x.DoesFormContainEntity(masterEntity))
                .Transform(x => ToFormWithEntityInfo(x, masterEntity));
        }

        /// <summary>
        /// Keeps only the infos for the requested entity. A form whose name has no map entry,
        /// because the spec walk found no entities in it, maps to default.
        /// </summary>
        private FormWithEntityInfo ToFormWithEntityInfo(IForm form, MasterEntity masterEntity)
        {
            if (_entitiesProvider.FormNameToEntityMap.TryGetValue(form.Name, out ICollection<EntityInfo> entityInfo))
            {
                return new FormWithEntityInfo(form.Id,
                    entityInfo.Where(x => x.MasterEntity == masterEntity).ToList(),
                    masterEntity);
            }

            return default;
        }
    }
}
