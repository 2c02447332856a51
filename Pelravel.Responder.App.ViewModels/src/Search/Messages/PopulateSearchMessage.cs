/*
 * Pairs a search form with the name of the region it is meant for. Both values are set once in the
 * constructor and cannot change afterwards. The constructor stores them without any checks, so a
 * null form or region name passes straight through.
 */
using Pelravel.Responder.App.Services.Search.Models;

namespace Pelravel.Responder.App.ViewModels.Search.Messages;

/// <summary>
/// Message that is sent to a particular region to populate a search form and optionally perform a search.
/// </summary>
public class PopulateSearchMessage
{
    public PopulateSearchMessage(ISearchInputForm form, string regionName)
    {
        Form = form;
        RegionName = regionName;
    }

    /// <summary>
    /// Search form that should be populated in the destination search region.
    /// </summary>
    public ISearchInputForm Form { get; }

    /// <summary>
    /// Name of the search region that should be populated.
    /// </summary>
    public string RegionName { get; }
}
