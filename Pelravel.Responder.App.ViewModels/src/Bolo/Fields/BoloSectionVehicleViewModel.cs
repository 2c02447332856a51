/*
 * Section for a vehicle named in a Bolo, with a vehicle icon and make and model as subtitle. Its
 * fields are the photo attachments, role, license state, make, model, year, the joined colors,
 * style, VIN, additional details and last known location. Values are read lazily through lambdas,
 * so a refresh shows the current model data. A blank value hides its field.
 */
namespace Pelravel.Responder.App.ViewModels.Bolo.Fields;

#region

using System.Collections.Generic;
using Infrastructure.Util.Text;
using Infrastructure.ViewModels.Context;
using Items;
using Microsoft.Extensions.Logging;
using Properties;
using Services.Bolo.Models;

#endregion

public class BoloSectionVehicleViewModel(ILogger<BoloSectionVehicleViewModel> logger, IUiContext uiContext) :
    BaseBoloSubjectSectionViewModel<IBoloVehicleSubject>(logger, uiContext)
  {
    #region Properties

    public override string Id => Model?.Id;

    public override string Subtitle
      {
        get
          {
            // Make and Model are passed to ConcatenateWithSeparator with the comma separator
            // resource. The null-conditional reads pass nulls when Model is not set yet.
            var vehicle = TextUtil.ConcatenateWithSeparator(Resources.Bolo_CommaSeparator,
                                                            Model?.Make, Model?.Model);
            // If the joined text is null, empty or whitespace, the empty-field resource is shown
            // instead, so the subtitle is never blank.
            return string.IsNullOrWhiteSpace(vehicle) ?
                       Resources.Bolo_EmptyField :
                       vehicle;
          }
      }

    public override string Icon => "IconVehicle";

    #endregion

    protected override IEnumerable<BaseBoloFieldInfo> GetBoloFieldInfo(IBoloVehicleSubject model)
      {
        // The attachment id is prefixed with the vehicle's id so that two vehicle sections do not
        // share it. Photos come from the parent Bolo.
        yield return new BoloFieldInfoImages("Attachments_" + model.Id, null, () =>
                                                                               [
                                                                                   .._uiContext
                                                                                       .CreateBoloPhotoViewModels(
                                                                                           model.Bolo,
                                                                                           model.GetPhotoAttachments())
                                                                               ], BoloImagesFieldType.Wrapped);
        yield return new BoloFieldInfoText(Resources.Bolo_Role, Resources.Bolo_Role, () => model.Role);
        yield return new BoloFieldInfoText(Resources.Bolo_VehicleState, Resources.Bolo_VehicleState,
                                           () => model.LicenseState);
        yield return new BoloFieldInfoText(Resources.Bolo_VehicleMake, Resources.Bolo_VehicleMake,
                                           () => model.Make);
        yield return new BoloFieldInfoText(Resources.Bolo_VehicleModel, Resources.Bolo_VehicleModel,
                                           () => model.Model);
        // When Year is null, the null-conditional call gives null, IsVisible is false, and the
        // year field is hidden.
        yield return new BoloFieldInfoText(Resources.Bolo_VehicleYear, Resources.Bolo_VehicleYear,
                                           () => model.Year?.ToString());
        // Up to three colors are joined with the vertical separator resource into one field.
        yield return new BoloFieldInfoText(Resources.Bolo_VehicleColor, Resources.Bolo_VehicleColor,
                                           () => TextUtil.ConcatenateWithSeparator(Resources.Bolo_VerticalSeparator,
                                                                                   model.PrimaryColor,
                                                                                   model.SecondaryColor,
                                                                                   model.TertiaryColor));
        yield return new BoloFieldInfoText(Resources.Bolo_VehicleStyle, Resources.Bolo_VehicleStyle,
                                           () => model.Style);
        yield return new BoloFieldInfoText(Resources.Bolo_VehicleVin, Resources.Bolo_VehicleVin,
                                           () => model.Vin);
        yield return new BoloFieldInfoText(Resources.Bolo_AdditionalDetails, Resources.Bolo_AdditionalDetails,
                                           () => model.AdditionalDetails);
        // Last known location is the final field, the same as in the person section.
        yield return new BoloFieldInfoText(Resources.Bolo_LastKnownLocation, Resources.Bolo_LastKnownLocation,
                                           () => model.LastKnownLocation);
      }
  }
