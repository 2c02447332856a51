/*
 * Configures a primitive-producing field that joins child results for display, and exposes its
 * children both as configs and as built fields.
 */
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Concat;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

public interface ICompoundResultFieldConfig : IPrimitiveProducingFieldConfig
{
    ConcatenateCompoundSearchResultDisplay Display { get; }
    IEnumerable<IPrimitiveProducingFieldConfig> ChildConfigs { get; }
    IEnumerable<IInternalPrimitiveField> ChildFields { get; }
}
