/*
 * Section for a person named in a Bolo, with a people icon and the person's role as subtitle. Its
 * fields are the photo attachments, then role, physical description, date of birth, additional
 * details and last known location. Each value is read through a lambda when the field refreshes,
 * so a ContentsChanged refresh picks up edited values. Text fields whose value is blank are
 * hidden.
 */
namespace Pelravel.Responder.App.ViewModels.Bolo.Fields;

#region

using System.Collections.Generic;
using Infrastructure.Util.Parsing;
using Infrastructure.ViewModels.Context;
using Items;
using Microsoft.Extensions.Logging;
using Properties;
using Services.Bolo.Models;

#endregion

public class BoloSectionPersonViewModel(ILogger<BoloSectionPersonViewModel> logger, IUiContext uiContext) :
    BaseBoloSubjectSectionViewModel<IBoloPersonSubject>(logger, uiContext)
  {
    #region Properties

    public override string Id => Model?.Id;

    /// <summary>
    /// Falls back to the empty-field resource only when Model or Role is null. An empty Role string
    /// is returned as it is.
    /// </summary>
    public override string Subtitle => Model?.Role ?? Resources.Bolo_EmptyField;

    public override string Icon => "IconContactsPeople";

    #endregion

    protected override IEnumerable<BaseBoloFieldInfo> GetBoloFieldInfo(IBoloPersonSubject model)
      {
        // The attachment id is prefixed with the person's id, and the photos are built against the
        // parent Bolo each time the value is read.
        yield return new BoloFieldInfoImages("Attachments_" + model.Id, null, () =>
                                                                               [
                                                                                   .._uiContext
                                                                                       .CreateBoloPhotoViewModels(
                                                                                           model.Bolo,
                                                                                           model.GetPhotoAttachments())
                                                                               ], BoloImagesFieldType.Wrapped);
        // Each text field uses its resource as both id and label. The Role, additional details and
        // last known location ids also appear in the vehicle section, so ids are distinct within a
        // section but not across sections.
        yield return new BoloFieldInfoText(Resources.Bolo_Role, Resources.Bolo_Role, () => model.Role);
        yield return new BoloFieldInfoText(Resources.Bolo_PersonHeight, Resources.Bolo_PersonHeight,
                                           () => model.Height);
        yield return new BoloFieldInfoText(Resources.Bolo_PersonWeight, Resources.Bolo_PersonWeight,
                                           () => model.Weight);
        yield return new BoloFieldInfoText(Resources.Bolo_PersonHair, Resources.Bolo_PersonHair,
                                           () => model.HairColor);
        yield return new BoloFieldInfoText(Resources.Bolo_PersonEyes, Resources.Bolo_PersonEyes,
                                           () => model.EyeColor);
        yield return new BoloFieldInfoText(Resources.Bolo_PersonRace, Resources.Bolo_PersonRace, () => model.Race);
        // BirthDate is formatted with ToDateDisplayValue each time the value is read. Whatever
        // that returns for a missing date decides whether the field is shown.
        yield return new BoloFieldInfoText(Resources.Bolo_PersonDOB, Resources.Bolo_PersonDOB,
                                           () => model.BirthDate.ToDateDisplayValue());
        yield return new BoloFieldInfoText(Resources.Bolo_PersonBuild, Resources.Bolo_PersonBuild,
                                           () => model.PhysicalBuild);
        yield return new BoloFieldInfoText(Resources.Bolo_PersonSex, Resources.Bolo_PersonSex, () => model.Sex);
        yield return new BoloFieldInfoText(Resources.Bolo_AdditionalDetails, Resources.Bolo_AdditionalDetails,
                                           () => model.AdditionalDetails);
        yield return new BoloFieldInfoText(Resources.Bolo_LastKnownLocation, Resources.Bolo_LastKnownLocation,
                                           () => model.LastKnownLocation);
      }
  }
