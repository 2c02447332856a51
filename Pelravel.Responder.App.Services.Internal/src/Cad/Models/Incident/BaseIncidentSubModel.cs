/*
 * Base for incident child models; Incident is an alias of Root.
 */
namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

public class BaseIncidentSubModel(ICadIncidentInternal root)
    : BaseCadSubModel<ICadIncidentInternal>(root)
{
    protected ICadIncidentInternal Incident => Root;
}
