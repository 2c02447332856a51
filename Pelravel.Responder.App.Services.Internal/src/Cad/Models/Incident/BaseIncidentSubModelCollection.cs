/*
 * Base collections for incident child models, where the root is always the incident. The
 * three-parameter form is for collections owned directly by the incident and passes the incident
 * as both parent and root. The four-parameter form lets a nested parent differ, while Incident
 * still returns the root.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Internal.Shared.Models.SubModelCollection;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

public abstract class BaseIncidentSubModelCollection<TKey, TValueInterface, TValueImplementation>(
    ICadIncidentInternal parent
)
    : BaseIncidentSubModelCollection<ICadIncident, TKey, TValueInterface, TValueImplementation>(parent, parent)
    where TValueImplementation : TValueInterface;

public abstract class BaseIncidentSubModelCollection<TParent, TKey, TValueInterface, TValueImplementation>(
    TParent parent,
    ICadIncidentInternal root
)
    : BaseSubModelCollection<ICadIncidentInternal, TParent, TKey, TValueInterface, TValueImplementation, ICadUpdateContext>(parent, root)
    where TValueImplementation : TValueInterface
{
    protected ICadIncidentInternal Incident => Root;
}
