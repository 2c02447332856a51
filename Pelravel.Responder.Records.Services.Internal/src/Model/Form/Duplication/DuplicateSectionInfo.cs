/*
 * Captures what a local copy needs from one form section: its name, its value written to JSON with
 * local-copy save options, and the entity metadata linked to it. Metadata is found by section
 * kind. A record section gives one lookup by its ID, a list section gives one per content item,
 * and any other kind gives none. Null lookups are dropped. Everything is captured once in the
 * constructor and only read afterwards.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Duplication
{
    /// <summary>
    /// Holds all section level data needed to perform a local copy
    /// </summary>
    public class DuplicateSectionInfo
    {
        public DuplicateSectionInfo(IInternalSection section)
        {
            Name = section.Name;
            // The JSON is taken at construction, so later edits to the section do not reach it.
            Json = Serialize(section);
            EntityMetadata = GetEntityMetadata(section)
                .Where(x => x != null)
                .ToList();
        }
        
        public string Name { get; }
        public JObject Json { get; }
        public IReadOnlyList<IEntityMetadata> EntityMetadata { get; }

        private static JObject Serialize(IInternalSection section)
        {
            var json = new JObject();
            // SaveValue fills the empty object with value-bound data.
            section.SaveValue(json, BindingType.Value, NodeSaveOptions.LocalCopy);
            return json;
        }

        private IEnumerable<IEntityMetadata?> GetEntityMetadata(IInternalSection section)
        {
            // The section's root node must implement IFormInternal. Otherwise the as-cast yields
            // null and the call throws.
            var entityMetadataCollection = (section.RootNode as IFormInternal)!.GetEntityMetadataCollection();
            // Type arms are tried in order, and the record arm comes before the list arm.
            return section switch
            {
                IInternalRecordSection recordSection => GetEntityMetadata(entityMetadataCollection, recordSection),
                IInternalListSection listSection => GetEntityMetadata(entityMetadataCollection, listSection),
                _ => new List<IEntityMetadata?>(),
            };
        }

        private IEnumerable<IEntityMetadata?> GetEntityMetadata(IEntityMetadataCollection entityMetadataCollection, IRecordField section)
        {
            // Section names ARE their field ids in RMS
            var sectionName = section.ID ?? string.Empty;
            // A one-element collection. A null ID is looked up as an empty string.
            return [entityMetadataCollection.GetEntityMetadata(sectionName)];
        }

        private IEnumerable<IEntityMetadata?> GetEntityMetadata(IEntityMetadataCollection entityMetadataCollection,
            IListField section)
        {
            // Section names ARE their field ids in RMS
            return section.Contents
                .Select(x => entityMetadataCollection.GetEntityMetadata(x.ID ?? string.Empty));
        }
    }
}
