/*
 * Folders hold the searches, notes and forms filed under one incident, or under none, in three
 * DynamicData caches. Every incident-linked wrapper derives from BaseIncidentAssociation, which
 * stores the IncidentAssociation used for matching. The generic subclass keeps the wrapped object
 * and works out Id on every read through the function it was given, so a folder's Id follows its
 * incident.
 */
using DynamicData;
using Pelravel.Responder.App.Services.Cad.Models.Folder;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.App.Services.Search.Models;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Folders;

public abstract class BaseFolder : BaseIncidentAssociation<ICadIncidentInternal>, IBaseFolder
{
    /// <summary>
    /// Used by folders with no incident: the object is null and Id is always the empty string.
    /// </summary>
    protected BaseFolder()
        : this(null, IncidentAssociation.Empty, _ => string.Empty)
    {
    }

    protected BaseFolder(ICadIncidentInternal incident)
        : this(incident, incident.IncidentAssociation, x => x.IncidentId)
    {
    }

    private BaseFolder(
        ICadIncidentInternal incident,
        IncidentAssociation association,
        Func<ICadIncidentInternal, string> idFunc)
        : base(incident, association, idFunc)
    {
        // Searches are keyed by Id, and notes and forms by ClientId, which are the same keys the
        // association wrappers report as Id when items are removed.
        Searches = new SourceCache<ISearch, string>(x => x.Id);
        Notes = new SourceCache<INote, string>(x => x.ClientId);
        Forms = new SourceCache<IForm, string>(x => x.ClientId);
    }

    public SourceCache<ISearch, string> Searches { get; }

    public SourceCache<INote, string> Notes { get; }

    public SourceCache<IForm, string> Forms { get; }
}

public class BaseIncidentAssociation<T> : BaseIncidentAssociation where T : IAssociateIncident
{
    private readonly Func<T, string> _idFunc;

    public BaseIncidentAssociation(T associatedObject, Func<T, string> idFunc)
        : this(associatedObject, associatedObject.IncidentAssociation, idFunc)
    {
    }

    protected BaseIncidentAssociation(T associatedObject, IncidentAssociation association, Func<T, string> idFunc)
        : base(association)
    {
        AssociatedObject = associatedObject;
        _idFunc = idFunc;
    }

    public override string Id => _idFunc.Invoke(AssociatedObject);
    public T AssociatedObject { get; }
}

public abstract class BaseIncidentAssociation
{
    public abstract string Id { get; }

    protected BaseIncidentAssociation(IncidentAssociation incidentAssociation)
    {
        IncidentAssociation = incidentAssociation;
    }

    public IncidentAssociation IncidentAssociation { get; protected set; }
}
