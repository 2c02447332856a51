/*
 * Builds two lookups of the entity descriptions found in the available form specs: one by form
 * name and one by master entity across all forms. Both are generated together, under one lock, the
 * first time either property is read. Unload resets both so the next read rebuilds them from the
 * current spec. A form with a master entity becomes one entry. Otherwise its sections and nested
 * composite fields are walked until a spec with a master entity is found, and the slash-separated
 * path to it is recorded.
 */
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Section;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Section;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.Exceptions;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form
{
    public class EntitiesProvider : IEntitiesProvider, ISessionAware
    {
        private readonly ISpecService _specService;
        
        private Dictionary<MasterEntity, ICollection<EntityInfo>> _availableEntities;
        private Dictionary<string, ICollection<EntityInfo>> _formNameToEntityInfo;
        
        private readonly object _lock;

        public EntitiesProvider(ISpecService specService)
        {
            _specService = specService;
            _lock = new object();
        }

        public IReadOnlyDictionary<string, ICollection<EntityInfo>> FormNameToEntityMap
        {
            get
            {
                return EnsureMapGenerated(ref _formNameToEntityInfo);
            }
        }

        public IReadOnlyDictionary<MasterEntity, ICollection<EntityInfo>> AvailableEntitiesMap
        {
            get
            {
                return EnsureMapGenerated(ref _availableEntities);
            }
        }

        private T EnsureMapGenerated<T>(ref T map)
        {
            // Both maps are filled in one pass, so checking only the requested one is enough; the
            // check and build run under the lock, so concurrent first reads generate once.
            lock (_lock)
            {
                if (Equals(map, default(T)))
                {
                    GenerateMapsUnsafe();
                }
                return map;
            }
        }

        /// <summary>
        /// Must run with _lock held. It throws when no spec is available, leaving both maps null so
        /// the next read tries again.
        /// </summary>
        private void GenerateMapsUnsafe()
        {
            var spec = _specService.AvailableSpec;
            if (spec is not null)
            {
                _formNameToEntityInfo = new Dictionary<string, ICollection<EntityInfo>>();
                _availableEntities = new Dictionary<MasterEntity, ICollection<EntityInfo>>();
                
                // find all the fields in forms and group them by entity 
                foreach (var formSpec in spec.Forms.Values)
                {
                    var entityInfos = GetEntityInfoFromForm(formSpec).ToList();
                    // Forms that yield no entities get no form-name key, so readers of
                    // FormNameToEntityMap must handle a missing name.
                    if(entityInfos.Count > 0) 
                    {
                        _formNameToEntityInfo.Add(formSpec.Name, entityInfos);
                    }
                    entityInfos.ForEach(UpdateAvailableEntities);
                }
            }
            else
            {
                throw new ResponderException("No spec available");
            }
        }

        private void UpdateAvailableEntities(EntityInfo entityInfo)
        {
            // Collects entries from every form under their master entity, in the order the forms
            // are enumerated.
            if (!_availableEntities.TryGetValue(entityInfo.MasterEntity, out var existing))
            {
                existing = new Collection<EntityInfo>();
                _availableEntities.Add(entityInfo.MasterEntity, existing);
            }
            existing.Add(entityInfo);
        }

        private IEnumerable<EntityInfo> GetEntityInfoFromForm(FormSpec formSpec)
        {
            if (formSpec.MasterEntity.HasValue)
            {
                // A form-level master entity covers the whole form with path "/" and hides any
                // entities inside its sections.
                yield return new EntityInfo(formSpec, formSpec.MasterEntity.Value, formSpec.Label, "/", false);
            }
            else
            {
                foreach (var section in formSpec.Sections)
                {
                    // Each section starts from path "/", and its list flag is set when the section
                    // is a list section.
                    var entitiesInfo = CreateEntityInfosFromFields(section, formSpec, "/", section is IListSectionSpec);
                    foreach (var entityInfo in entitiesInfo)
                    {
                        yield return entityInfo;
                    }
                }
            }
        }

        private IEnumerable<EntityInfo> CreateEntityInfosFromFields(ICompositeFieldSpec formFieldSpec, FormSpec spec, string path, bool isInList)
        {
            var masterEntity = formFieldSpec.MasterEntity;
            // A spec with a master entity stops the descent. Otherwise only composite children are
            // visited, and each path is extended by this spec's name and a slash: a non-entity
            // section "people" holding an entity field "suspect" gives "/people/suspect". Each
            // child's list flag reflects only whether that child is itself a list field.
            if (masterEntity.HasValue)
            {
                yield return new EntityInfo(spec, masterEntity.Value, formFieldSpec.Label, path + formFieldSpec.Name, isInList);
            }
            else
            {
                var entityInfos = formFieldSpec.Fields.OfType<ICompositeFieldSpec>().SelectMany(x => CreateEntityInfosFromFields(x, spec, path + formFieldSpec.Name + "/", x is IListFieldSpec));
                foreach (var entityInfo in entityInfos) 
                {
                    yield return entityInfo;
                }
            }
        }

        public void Unload()
        {
            lock (_lock)
            {
                // Setting the fields to null, rather than clearing them, leaves dictionaries
                // already handed out unchanged and makes the next read regenerate.
                _formNameToEntityInfo = null;
                _availableEntities = null;
            }
        }
    }
}
