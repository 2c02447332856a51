/*
 * Files forms into folders: FormAssociation exposes a form's ClientId as its Id, and the overrides
 * add forms to, or remove them from, a folder's Forms cache by that key; a null item list does
 * nothing.
 */
using DynamicData;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Folders;

public class FormAssociations : BaseItemAssociationsCollection<FormAssociation, IFormInternal>
{
    protected override void AddToFolder(BaseFolder folder, IEnumerable<FormAssociation> items)
    {
        items?.ForEach(x => folder.Forms.AddOrUpdate(x.AssociatedObject));
    }

    protected override void RemoveFromFolder(BaseFolder folder, IEnumerable<FormAssociation> items)
    {
            items?.ForEach(x => folder.Forms.Remove(x.Id));
    }
}

public class FormAssociation : BaseIncidentAssociation<IFormInternal>
{
    public FormAssociation(IFormInternal associatedObject)
        : base(associatedObject, x => x.ClientId)
    {
    }
}
