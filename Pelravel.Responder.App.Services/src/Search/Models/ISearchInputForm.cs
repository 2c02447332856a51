/*
 * Defines an editable search form that decides where a search goes and produces it.
 * IsCompleteForSearch reports whether enough is filled in, EvaluateSearchDestinations lists the
 * destinations, ConvertToJson returns a Json.NET token and CreateSearch builds the ISearch. The
 * StateLink flags tell whether any destination, or a required one, needs that sign-in.
 */
using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.App.Services.Search.Models;

public interface ISearchInputForm : IEditableForm, IEntitySource, IContainIncidentKey
{
    bool IsCompleteForSearch { get; }
    SearchType SearchType { get; }
    bool HasAnyStateLinkAuthenticatedDestination { get; }
    ICondition LinkToCurrentCadIncidentCondition { get; }
    bool RequiresStateLinkAuthenticatedDestination { get; }

    /// <summary>
    /// Runs the given function against the form while the form is active and returns the function's
    /// result.
    /// </summary>
    T InspectWhileActivate<T>(Func<ISearchInputForm, T> action);
    IReadOnlyList<string> EvaluateSearchDestinations();
    JToken ConvertToJson();

    ISearch CreateSearch();
    void SetIncidentKeyForSearch(ICadIncidentKey incidentKey);
}
