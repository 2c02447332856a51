/*
 * Form view model for the camera tag form. The fields it shows are the form's direct Children,
 * handed unchanged to the base simple form.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Camera.Services.Tagging;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;

namespace Pelravel.Responder.App.ViewModels.Camera.Dialogs;

public class CameraTagsFormViewModel(ILogger<CameraTagsFormViewModel> logger, IFormViewModelContext formViewModelContext)
    : BaseSimpleFormViewModel<ICameraTagsForm>(logger, formViewModelContext)
{
    protected override IEnumerable<IField> GetFormFields(ICameraTagsForm form)
    {
        return form.Children;
    }
}
