/*
 * Audio evidence item view model that takes all of its behaviour from the duration evidence base
 * and only supplies its own logger type.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public class EvidenceItemAudioViewModel : BaseDurationEvidenceItemViewModel
{
    public EvidenceItemAudioViewModel(ILogger<EvidenceItemAudioViewModel> logger, IUiContext uiContext)
        : base(logger, uiContext)
    {
    }
}
