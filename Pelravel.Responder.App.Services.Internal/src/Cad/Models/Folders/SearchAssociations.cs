/*
 * Files searches into folders: SearchAssociation uses the search's own Id, which is the key of a
 * folder's Searches cache, and the overrides add or remove a batch of searches in one folder; a
 * null batch does nothing.
 */
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.App.Services.Search.Models;
using DynamicData;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Folders;

public class SearchAssociations : BaseItemAssociationsCollection<SearchAssociation, ISearch>
{
    protected override void AddToFolder(BaseFolder folder, IEnumerable<SearchAssociation> items)
    {
        items?.ForEach(x => folder.Searches.AddOrUpdate(x.AssociatedObject));
    }

    protected override void RemoveFromFolder(BaseFolder folder, IEnumerable<SearchAssociation> items)
    {
        items?.ForEach(x => folder.Searches.Remove(x.Id));
    }
}

public class SearchAssociation : BaseIncidentAssociation<ISearch>
{
    public SearchAssociation(ISearch associatedObject)
        : base(associatedObject, x => x.Id)
    {
    }
}
