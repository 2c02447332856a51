/*
 * Adds a FileType to the duration-based evidence item view model. FileType is worked out once in
 * Initialize from the item's content type, so a view can choose a presentation for each kind of
 * file.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public class EvidenceItemFileViewModel(ILogger<EvidenceItemFileViewModel> logger, IUiContext uiContext)
    : BaseDurationEvidenceItemViewModel(logger, uiContext)
{
    public EvidenceFileType FileType { get; private set; }

    public override void Initialize(IEvidenceItem evidenceItem, IEvidenceItemInfo itemInfo)
    {
        base.Initialize(evidenceItem, itemInfo);

        FileType = EvidenceTypeUtils.GetEvidenceFileTypeForContentType(evidenceItem.ContentType);
    }
}
