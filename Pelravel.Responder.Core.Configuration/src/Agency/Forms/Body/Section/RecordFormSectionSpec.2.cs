/*
 * Describes a record section of a form: a composite form field of kind Record, bound through the
 * record binding types, that also serves as a record section spec. Its grouping type is fixed to
 * Grouped and is never read from JSON. Its summary is read from the summary key as a
 * RecordSectionSummary and exposed through the record summary interface by the Summary property.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Section;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Grouping;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Summary;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field; 
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Section
{
    public class RecordFormSectionSpec : BaseCompositeFormFieldSpec<IRecordBinding, RecordBinding>, IRecordSectionSpec, IFormSectionSpec
    {
        public RecordFormSectionSpec() : base(FormFieldKind.Record) { }
        
        /// <summary>
        /// A constant, marked JsonIgnore so it is neither written nor read.
        /// </summary>
        [JsonIgnore]
        public GroupingType GroupingType
        {
            get => GroupingType.Grouped;
        }
        
        /// <summary>
        /// Defaults to a new summary, so Summary returns an object even when summary is absent or
        /// null in the JSON.
        /// </summary>
        [JsonProperty("summary", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public RecordSectionSummary FormSectionSummary { get; set; } = new RecordSectionSummary();
        
        [JsonIgnore]
        public IRecordFieldSummary Summary
        {
            get => FormSectionSummary;
        }
    }

    /// <summary>
    /// Adds an empty label, its translations and a list of summary field names to the record field
    /// summary, under the same JSON keys as the list section summary.
    /// </summary>
    public class RecordSectionSummary : RecordFieldSummary
    {
        [JsonProperty("emptyLabel", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? EmptyLabel { get; set; }
        
        [JsonProperty("emptyLabelTranslations", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<Translation>? EmptyLabelTranslations { get; set; }

        /// <summary>
        /// Starts empty and stays empty when summaryFields is absent or null in the input.
        /// </summary>
        [JsonProperty("summaryFields", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<string> SummaryFields { get; set; } = new Collection<string>();
    }
}
