/*
 * Builds, on first read, two lookups of where master entities occur in the available spec's forms:
 * one keyed by form name and one keyed by master entity. Both getters go through one lock, and
 * whichever is read first fills both maps from a single pass over the spec, so the two always
 * reflect the same build. Each form yields one EntityInfo per topmost part that names a master
 * entity: the form itself, or else composites found by walking down its sections. Unload clears
 * both maps under the same lock, so the next read rebuilds from whatever spec is available then.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Section;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.Exceptions;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Utils;

namespace Pelravel.Responder.Records.Services.Internal.Services.Form
{
    public class EntitiesProvider : IEntitiesProvider, ISessionAware
    {
        private readonly ISpecService _specService;

        /// <summary>
        /// Null until first read and again after Unload; a null here is what triggers a rebuild.
        /// The EntityInfo objects are the same instances held by the form-name map.
        /// </summary>
        private Dictionary<MasterEntity, ICollection<EntityInfo>> _availableEntities;
        private Dictionary<string, ICollection<EntityInfo>> _formNameToEntityInfo;

        private readonly object _lock;

        public EntitiesProvider(ISpecService specService)
        {
            _specService = specService;
            _lock = new object();
        }
        
        public IReadOnlyDictionary<string, ICollection<EntityInfo>> FormNameToEntityMap =>
            EnsureMapGenerated(ref _formNameToEntityInfo);

        public IReadOnlyDictionary<MasterEntity, ICollection<EntityInfo>> AvailableEntitiesMap =>
            EnsureMapGenerated(ref _availableEntities);

        /// <summary>
        /// The map is passed by ref so the field is read again after GenerateMapsUnsafe has
        /// replaced it. Checking only the requested map is enough because both are built and
        /// cleared together.
        /// </summary>
        private T EnsureMapGenerated<T>(ref T map)
        {
            lock (_lock)
            {
                if (Equals(map, default(T)))
                    GenerateMapsUnsafe();
                return map;
            }
        }

        /// <summary>
        /// Must run with _lock held. With no spec it throws ResponderException before touching the
        /// maps, so they stay null and the next read tries again. Dictionary.Add throws if two
        /// forms share a Name.
        /// </summary>
        private void GenerateMapsUnsafe()
        {
            ISpecRoot availableSpec = _specService.AvailableSpec;
            if (availableSpec != null) 
            {
                _formNameToEntityInfo = new Dictionary<string, ICollection<EntityInfo>>();
                _availableEntities = new Dictionary<MasterEntity, ICollection<EntityInfo>>();
                
                foreach (var formSpec in availableSpec.Forms.Values)
                {
                    // ToList runs the lazy walk once, so the same EntityInfo instances go into
                    // both maps. A form yielding nothing gets no form-name entry.
                    var entityInfoForForm = GetEntityInfoFromForm(formSpec).ToList();
                    if (entityInfoForForm.Count > 0)
                    {
                        _formNameToEntityInfo.Add(formSpec.Name, entityInfoForForm);
                    }

                    // Gather entity info and split up into separate lists of categories
                    entityInfoForForm.ForEach(UpdateAvailableEntities);
                }
            }
            else
            {
                throw new ResponderException("No spec available");
            }
        }
        
        private void UpdateAvailableEntities(EntityInfo entityInfo)
        {
            if (!_availableEntities.TryGetValue(entityInfo.MasterEntity, out ICollection<EntityInfo> entityInfos))
            {
                entityInfos = new System.Collections.ObjectModel.Collection<EntityInfo>();
                _availableEntities.Add(entityInfo.MasterEntity, entityInfos);
            }

            entityInfos.Add(entityInfo);
        }
        
        /// <summary>
        /// A form-level master entity wins: the form yields one entry at path "/", not in a list,
        /// and its sections are not searched. Otherwise each section starts a walk at "/" and
        /// counts as in a list when it is an IListSectionSpec.
        /// </summary>
        private IEnumerable<EntityInfo> GetEntityInfoFromForm(FormSpec formSpec)
        {
            if (formSpec.MasterEntity.HasValue)
            {
                yield return new EntityInfo(formSpec, formSpec.MasterEntity.Value, formSpec.Label, "/", false);
            }
            else
            {
                foreach (var formFieldSpec in formSpec.Sections)
                {
                    var entityInfoList = CreateEntityInfosFromFields(formFieldSpec, formSpec, "/", formFieldSpec is IListSectionSpec);
                    foreach (var entityInfo in entityInfoList)
                    {
                        yield return entityInfo;
                    }
                }
            }
        }
        
        /// <summary>
        /// Recursion stops at the first composite with a master entity, so composites beneath it
        /// are not reported. Non-composite fields are skipped, and a child's list flag comes only
        /// from whether that child is an IListFieldSpec. Example: section "Vehicles" with no
        /// entity, holding composite "Driver" with one, gives path "/Vehicles/Driver".
        /// </summary>
        private IEnumerable<EntityInfo> CreateEntityInfosFromFields(ICompositeFieldSpec formFieldSpec, FormSpec spec, string path, bool isInList)
        {
            // null case...MasterEntity optional, but required to be a "master entity"
            if (formFieldSpec.MasterEntity.HasValue)
            {
                yield return new EntityInfo(spec, formFieldSpec.MasterEntity.Value, formFieldSpec.Label, path + formFieldSpec.Name, isInList);
            }
            else
            {
                var childEntityInfos = formFieldSpec.Fields.OfType<ICompositeFieldSpec>().
                    SelectMany(x => CreateEntityInfosFromFields(x, spec, path + formFieldSpec.Name + "/", x is IListFieldSpec));

                foreach (var entityInfo in childEntityInfos)
                {
                    yield return entityInfo;
                }
            }
        }
        
        public void Unload()
        {
            lock (_lock)
            {
                _formNameToEntityInfo = null;
                _availableEntities = null;
            }
        }
        
    }
}
