/*
 * Carries a search input form together with the name of the region it belongs to, fixed once the
 * message is built.
 */
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.ViewModels.Messages;

public class PopulateSearchMessage
{
    public PopulateSearchMessage(
        ISearchInputForm form, 
        string regionName)
    {
        Form = form;
        RegionName = regionName;
    }

    public ISearchInputForm Form { get; }

    public string RegionName { get; }
}
