/*
 * Helpers that turn BOLO attachments into photo view models and choose the photo order for
 * summaries. An attachment counts as a photo only when it has an evidence item whose type is
 * Photo. Attachments with no evidence item are therefore skipped.
 */
using Pelravel.Responder.App.Services.Bolo.Models;
using Pelravel.Responder.App.ViewModels.Bolo.Media;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.App.ViewModels.Bolo.Items;

public static class BoloViewModelExtensions
{
    public static BoloPhotoViewModel CreateBoloEvidenceItemViewModel(
        this IUiContext uiContext,
        IBolo bolo,
        IBoloAttachment boloAttachment)
    {
        return uiContext.ParameterizedViewModelFactory.CreateViewModel<BoloPhotoViewModel, IBoloAttachment>(boloAttachment);
    }

    public static IEnumerable<BoloPhotoViewModel> CreateBoloPhotoViewModels(this IUiContext uiContext, IBolo bolo, IEnumerable<IBoloAttachment> attachments)
    {
        return attachments
            .Where(x => x.EvidenceItem is { EvidenceType: EvidenceType.Photo })
            .Select(x => uiContext.CreateBoloEvidenceItemViewModel(bolo, x));
    }

    /// <summary>
    /// Interleaves photos round-robin across subjects, taking each subject's first photo, then each
    /// subject's second photo, and so on. Example: subject A has a0, a1 and a2, subject B has b0
    /// and subject C has none. C is dropped, the loop runs 3 times and the result is a0, b0, a1,
    /// a2. The iterator is lazy, so subjects are read only when it is enumerated.
    /// </summary>
    public static IEnumerable<IBoloAttachment> GetSummaryPhotoAttachments(this IBolo bolo)
    {
        // Get lists of attachments per subject.
        var subjectPhotoAttachments = bolo.Subjects.Values
            .Select(subject => subject.Attachments.Values.Where(x => x.EvidenceItem is { EvidenceType: EvidenceType.Photo }).ToList())
            .Where(list => list.Any())
            .ToList();

        // Also keeps Max from throwing on an empty sequence.
        if (subjectPhotoAttachments.Count == 0)
        {
            // No attachments.
            yield break;
        }

        // Find the max number of attachments so we know how far to loop.
        var maxAttachments = subjectPhotoAttachments.Max(list => list.Count);

        // Loop through each list, yielding the 0th item, then 1st item, then 2nd item, etc.
        for (var i = 0; i < maxAttachments; i++)
        {
            foreach (var list in subjectPhotoAttachments)
            {
                // Skips subjects whose photos ran out in an earlier round.
                if (i < list.Count)
                {
                    yield return list[i];
                }
            }
        }
    }

    public static IEnumerable<IBoloAttachment> GetPhotoAttachments(
        this IBoloSubject subject)
    {
        return subject.Attachments.Values.Where(x => x.EvidenceItem is { EvidenceType: EvidenceType.Photo });
    }

    /// <summary>
    /// The general pattern is tested first, so a subject matching several interfaces takes the
    /// general label. Without a Label, it falls back to a resource string for its kind. A subject
    /// of no known kind gets an empty title.
    /// </summary>
    public static string GenerateTitle(this IBoloSubject subject)
    {
        return subject switch
        {
            IBoloGeneralSubject general => general.Label ?? Properties.Resources.Bolo_GeneralSubject,
            IBoloPersonSubject person => person.Label ?? Properties.Resources.Bolo_PersonSubject,
            IBoloVehicleSubject vehicle => vehicle.Label ?? Properties.Resources.Bolo_VehicleSubject,
            _ => string.Empty
        };
    }
}
