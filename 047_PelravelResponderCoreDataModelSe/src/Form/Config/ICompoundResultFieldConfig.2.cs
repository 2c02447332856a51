using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Concat;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

public interface ICompoundResultFieldConfig : IPrimitiveProducingFieldConfig
{
    ConcatenateCompoundSearchResultDisplay Display { get; }
    IEnumerable<IPrimitiveProducingFieldConfig> ChildConfigs { get; }
    IEnumerable<IInternalPrimitiveField> ChildFields { get; }
}
