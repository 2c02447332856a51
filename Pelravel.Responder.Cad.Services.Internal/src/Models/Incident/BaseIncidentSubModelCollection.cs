/*
 * Incident-rooted bases for keyed sub-model collections: the first allows any parent, and the
 * second is for collections whose parent is the incident itself.
 */
using Pelravel.Responder.Cad.Services.Models.Incident;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

/// <summary>
/// The implementation type must be assignable to the interface type it is exposed as.
/// </summary>
public abstract class BaseIncidentSubModelCollection<TParent, TKey, TValueInterface, TValueImplementation> : SubModelCollection.BaseSubModelCollection<ICadIncidentInternal, TParent, TKey, TValueInterface, TValueImplementation>
    where TValueImplementation : TValueInterface
{
    protected BaseIncidentSubModelCollection(TParent parent, ICadIncidentInternal root) : base(parent, root)
    {
    }

    protected ICadIncidentInternal Incident => Root;
}

public abstract class BaseIncidentSubModelCollection<TKey, TValueInterface, TValueImplementation> : BaseIncidentSubModelCollection<ICadIncident, TKey, TValueInterface, TValueImplementation>
    where TValueImplementation : TValueInterface
{
    /// <summary>
    /// The same incident is passed as both parent and root.
    /// </summary>
    protected BaseIncidentSubModelCollection(ICadIncidentInternal parent) : base(parent, parent)
    {
    }
}
