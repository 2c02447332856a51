/*
 * Keeps an incident's dispatch comments keyed by comment key, with the etag of the comments that
 * were last applied. The comments count as available once a set has been applied; clearing them
 * drops the etag too. StateChanged fires after an update or a clear has finished. A push carries
 * only the added or set comments, so incoming comments join those held; only a clear removes any.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

public class CadIncidentComments(ICadIncidentInternal parent, ICadContextInternal context)
    : BaseIncidentSubModelCollection<string, ICadIncidentComment, CadIncidentComment>(parent), ICadIncidentComments
{
    private string? _etag;

    public event EventHandler? StateChanged;

    public string? Etag
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _etag;
            }
        }
    }

    public bool IsAvailable => Etag is not null;

    public void UpdateFromDtos(string etag, ICollection<IncidentComment> comments, ICadUpdateContext updateContext)
    {
        UpdateFromDtosWithoutDelete(
            comments,
            dto => dto.Key,
            (model, dto, ctx) => model.UpdateFromDto(dto, ctx),
            (dto, ctx) => new CadIncidentComment(Incident, dto, context, ctx),
            updateContext);
        _etag = etag;
        updateContext.FireEventPostUpdate(StateChanged, this);
    }

    public new void Clear(ICadUpdateContext updateContext)
    {
        base.Clear(updateContext);
        _etag = null;
        updateContext.FireEventPostUpdate(StateChanged, this);
    }
}
