/*
 * Overview section for a whole Bolo. Its id and label come from resources, and it shows one
 * scrollable row of summary photos and then the narrative text. Unlike subject sections, it is
 * bound to the Bolo itself, so photos are created from the model directly.
 */
namespace Pelravel.Responder.App.ViewModels.Bolo.Fields;

#region

using System.Collections.Generic;
using Infrastructure.ViewModels.Context;
using Items;
using Microsoft.Extensions.Logging;
using Services.Bolo.Models;

#endregion

public class BoloSectionOverviewViewModel(ILogger<BoloSectionOverviewViewModel> logger, IUiContext uiContext) :
    BaseBoloSectionViewModel<IBolo>(logger, uiContext)
  {
    #region Properties

    /// <summary>
    /// Id and Label come from the same resource string. The overview's id therefore does not depend
    /// on model data and exists before Initialize runs.
    /// </summary>
    public override string Id => Properties.Resources.Bolo_Overview;
    public override string Label => Properties.Resources.Bolo_Overview;

    #endregion

    protected override IEnumerable<BaseBoloFieldInfo> GetBoloFieldInfo(IBolo model)
      {
        // Overflow keeps the summary photos in one scrolling row. The photo list is built again on
        // every read, so a refresh after ContentsChanged shows new attachments.
        yield return new BoloFieldInfoImages(Properties.Resources.Bolo_OverviewPhotos, null, () =>
                                                                                              [
                                                                                                  ..
                                                                                                  _uiContext
                                                                                                      .CreateBoloPhotoViewModels(
                                                                                                          model,
                                                                                                          model.GetSummaryPhotoAttachments())
                                                                                              ],
                                             BoloImagesFieldType.Overflow);
        yield return new BoloFieldInfoText(Properties.Resources.Bolo_Narrative,
                                           Properties.Resources.Bolo_Narrative, () => model.Narrative);
      }
  }
