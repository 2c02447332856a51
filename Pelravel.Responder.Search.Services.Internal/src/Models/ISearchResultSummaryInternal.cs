/*
 * Internal result summary whose values are loaded from a JSON token within a form update context.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Search.Services.Models;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Search.Services.Internal.Models;

public interface ISearchResultSummaryInternal : ISearchResultSummary
{
    void LoadValues(JToken root, IFormUpdateContext context);
}
