/*
 * Keeps a subject's attachments in step with the server list, keyed by the attachment id as a
 * string. A new entry first gets an evidence item from the evidence service, requested by
 * attachment id with a type derived from the MIME type. It is then wrapped in a BoloAttachment
 * owned by the parent subject.
 */
using System.Collections.Generic;
using Pelravel.Responder.App.Services.Bolo.Models;
using Pelravel.Responder.App.Services.Internal.Shared.Models.SubModelCollection;
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using BoloAttachmentDto = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.BoloAttachment;

namespace Pelravel.Responder.App.Services.Internal.Bolo.Models;

public class BoloAttachments : BaseSubModelCollection<IRootModel,IBoloSubject, string,IBoloAttachment, BoloAttachment, IBoloUpdateContext>, IBoloAttachments
{
    private readonly IEvidenceService _evidenceService;

    public BoloAttachments(IBoloSubject parent, IRootModel root, IEvidenceService evidenceService) : base(parent,root)
    {
        _evidenceService = evidenceService;
    }

    public void UpdateFromDto(ICollection<BoloAttachmentDto> dto, IBoloUpdateContext context)
    {
        // The key selector, per-item update callback, factory and the caller's context all go to
        // the base collection's UpdateFromDtos.
        UpdateFromDtos(dto,
            attachment => attachment.Id.ToString(),
            UpdateAttachmentFromDto,
            NewAttachment,
            context);
    }

    private BoloAttachment NewAttachment(BoloAttachmentDto dto, IBoloUpdateContext context)
    {
        var evidenceType = EvidenceTypeUtils.GetEvidenceTypeForContentType(dto.MimeType);
        IEvidenceItem eMap = _evidenceService.GetOrCreateItem(dto.Id, evidenceType);
        // The evidence key combines the DTO's evidence id and drive id with a null third part. The
        // MIME type is passed through, and the two other arguments are left null.
        eMap.UpdateFromDto(new EvidenceKey(dto.EvidenceId, dto.DriveId, null), null,null,dto.MimeType);
        
        return new BoloAttachment(Parent, dto, eMap);
    }

    private void UpdateAttachmentFromDto(BoloAttachment model, BoloAttachmentDto dto, IBoloUpdateContext context)
    {
    }
}
