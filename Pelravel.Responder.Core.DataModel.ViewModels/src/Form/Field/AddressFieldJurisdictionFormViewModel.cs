/*
 * Shows the jurisdiction input form by turning the form's Children into the fields the simple form
 * view model lays out.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class AddressFieldJurisdictionFormViewModel
    : BaseSimpleFormViewModel<IAddressFieldManualInputForm>
{
    public AddressFieldJurisdictionFormViewModel(ILogger<AddressFieldJurisdictionFormViewModel> logger,
        IFormViewModelContext formViewModelContext)
        : base(logger, formViewModelContext)
    {
    }

    protected override IEnumerable<IField> GetFormFields(IAddressFieldManualInputForm form)
    {
        return form.Children;
    }
}
