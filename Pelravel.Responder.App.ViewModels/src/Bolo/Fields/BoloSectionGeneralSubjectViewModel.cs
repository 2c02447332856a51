/*
 * Section for a general Bolo subject. It shows the subject's photo attachments in wrapping rows,
 * followed by its description text.
 */
namespace Pelravel.Responder.App.ViewModels.Bolo.Fields;

#region

using System.Collections.Generic;
using Infrastructure.ViewModels.Context;
using Items;
using Microsoft.Extensions.Logging;
using Services.Bolo.Models;

#endregion

public class BoloSectionGeneralSubjectViewModel(
    ILogger<BoloSectionGeneralSubjectViewModel> logger,
    IUiContext uiContext) : BaseBoloSubjectSectionViewModel<IBoloGeneralSubject>(logger, uiContext)
  {
    public override string Id => Model?.Id;

    public override string Icon => "IconFile";

    protected override IEnumerable<BaseBoloFieldInfo> GetBoloFieldInfo(IBoloGeneralSubject model)
      {
        // The id is prefixed with the subject id, so each subject's attachment field gets its own
        // id. The lambda builds a new photo list every time the value is read, so it follows the
        // current attachments. Photos are created against the subject's parent Bolo.
        yield return new BoloFieldInfoImages("Attachments_" + model.Id, null, () =>
                                                                               [
                                                                                   .._uiContext
                                                                                       .CreateBoloPhotoViewModels(
                                                                                           model.Bolo,
                                                                                           model.GetPhotoAttachments())
                                                                               ], BoloImagesFieldType.Wrapped);
        // The description resource string is used as both the id and the label.
        yield return new BoloFieldInfoText(Properties.Resources.Bolo_GeneralSubjectDescription,
                                           Properties.Resources.Bolo_GeneralSubjectDescription, () => model.Description);
      }
  }
