/*
 * Base for sub-models owned by an incident, which exposes the root as Incident.
 */
namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

public class BaseIncidentSubModel : BaseCadSubModel<ICadIncidentInternal>
{
    public BaseIncidentSubModel(ICadIncidentInternal root) : base(root)
    {
    }
  
    protected ICadIncidentInternal Incident => Root;
}
