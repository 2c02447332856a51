/*
 * Wraps the vehicle barcode search form in the base barcode wizard; the form comes in through the
 * constructor and is forwarded unchanged with the logger and UI context.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput.Base;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput
{
    /// <summary>
    /// The generic argument ties this wizard to the vehicle barcode form type.
    /// </summary>
    public class BarcodeVehicleSearchInputFormWizardViewModel : BaseBarcodeSearchInputFormWizardViewModel<BarcodeVehicleSearchInputFormViewModel>
    {
        public BarcodeVehicleSearchInputFormWizardViewModel(
            ILogger<BarcodeVehicleSearchInputFormWizardViewModel> logger,
            IUiContext uiContext,
            BarcodeVehicleSearchInputFormViewModel form)
            : base(logger, uiContext, form)
        {
        }
    }
    
}
