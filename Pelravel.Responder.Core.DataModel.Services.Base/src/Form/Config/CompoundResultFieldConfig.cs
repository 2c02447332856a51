/*
 * Configures a field whose value is calculated and shown as a concatenated compound search result,
 * built from a set of child primitive configs and fields.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Concat;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config
{
    public class CompoundResultFieldConfig : FieldConfig, ICompoundResultFieldConfig
    {
        public ICalculationBehaviour? CalculatedValueBehaviour { get; set; }
        public ConcatenateCompoundSearchResultDisplay? Display { get; set; }
        public IEnumerable<IPrimitiveProducingFieldConfig>? ChildConfigs { get; set; }
        public IEnumerable<IInternalPrimitiveField>? ChildFields { get; set; }

        /// <summary>
        /// Runs the base disposal first and then the calculation behaviour, skipping it when null.
        /// Child configs and fields are not disposed here.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            CalculatedValueBehaviour?.Dispose();
        }
    }
}
