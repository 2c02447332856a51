namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

/// <summary>
/// A base class for submodels for CadIncident
/// </summary>
public class BaseIncidentSubModel : BaseCadSubModel<ICadIncidentInternal>
{
    protected ICadIncidentInternal Incident => Root;

    public BaseIncidentSubModel(ICadIncidentInternal root) : base(root)
    {
    }
}
