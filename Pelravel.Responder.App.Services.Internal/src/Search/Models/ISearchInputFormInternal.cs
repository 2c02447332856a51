/*
 * A search input form that loads its values from a JSON token for a binding type. The longer
 * overload also takes node load options and a flag marking barcode input.
 */
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.App.Services.Internal.Search.Models;

public interface ISearchInputFormInternal : ISearchInputForm
{
    void LoadValue(JToken root, BindingType type);
    
    void LoadValue(JToken root, NodeLoadOptions nodeLoadOptions, BindingType type, bool isFromBarcode);
}
