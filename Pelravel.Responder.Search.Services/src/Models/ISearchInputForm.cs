/*
 * Declares an editable search form that is also an entity source. It reports whether it is
 * complete for a search and whether it has, or requires, StateLink-authenticated destinations. It
 * can also evaluate its destinations, serialize itself to a Json.NET token and create an ISearch.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration;
using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Search.Services.Models;

public interface ISearchInputForm : IEditableForm, IEntitySource
{
    public bool IsCompleteForSearch { get; }
    public SearchType SearchType { get; }
    public bool HasAnyStateLinkAuthenticatedDestination { get; }
    public bool RequiresStateLinkAuthenticatedDestination { get; }
    public IReadOnlyCollection<IField> Children { get; }
    T InspectWhileActivate<T>(System.Func<ISearchInputForm, T> action);
    IReadOnlyList<string> EvaluateSearchDestinations();
    JToken ConvertToJson();
    ISearch CreateSearch();
}
