/*
 * A search result summary that loads its values from a JSON token within a form update context.
 */
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.App.Services.Internal.Search.Models;

public interface ISearchResultSummaryInternal : ISearchResultSummary
{
    void LoadValues(JToken root, IFormUpdateContext context);
}
