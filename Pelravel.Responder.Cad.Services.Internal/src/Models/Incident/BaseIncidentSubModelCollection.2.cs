/*
 * Base classes for keyed sub-model collections owned by a CAD incident, exposing the shared root
 * as Incident. The four-type form lets the parent differ from the incident. The shorter form fixes
 * the parent type to ICadIncident.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.SubModelCollection;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Incident;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

public abstract class BaseIncidentSubModelCollection<TParent, TKey, TValueInterface, TValueImplementation> :
    BaseSubModelCollection<ICadIncidentInternal, TParent, TKey, TValueInterface, TValueImplementation>
    where TValueImplementation : TValueInterface
{
    protected ICadIncidentInternal Incident => Root;

    protected BaseIncidentSubModelCollection(TParent parent, ICadIncidentInternal root) : base(parent, root) 
    {
    }
}

public abstract class BaseIncidentSubModelCollection<TKey, TValueInterface, TValueImplementation> :
    BaseIncidentSubModelCollection<ICadIncident, TKey, TValueInterface, TValueImplementation>
    where TValueImplementation : TValueInterface
{
    /// <summary>
    /// The same incident is passed as both parent and root, so collections attached directly to an
    /// incident need only one argument.
    /// </summary>
    protected BaseIncidentSubModelCollection(ICadIncidentInternal parent) : base(parent, parent)
    {
    }
}
