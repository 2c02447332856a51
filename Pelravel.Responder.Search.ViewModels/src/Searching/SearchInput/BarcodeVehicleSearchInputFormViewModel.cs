/*
 * Vehicle barcode search input form that takes its form name from the vehicle search's barcode
 * input form in the available spec. A spec without a vehicle search gives a null name, so the base
 * reports no valid form spec and skips building a form in its constructor.
 */
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Search.Services;
using Pelravel.Responder.Search.Services.Factories;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchInput
{
    public class BarcodeVehicleSearchInputFormViewModel : BarcodeSearchInputFormViewModel
    {
        public BarcodeVehicleSearchInputFormViewModel(
            ILogger<BarcodeVehicleSearchInputFormViewModel> logger,
            ISpecService specService,
            ISearchFormFactory searchFormFactory,
            IFormViewModelContext formViewModelContext,
            IStateLinkAuthenticationService stateLinkAuthenticationService) 
            : base(logger, specService.AvailableSpec.Searches.Vehicle?.BarcodeSearchInputForm, searchFormFactory, formViewModelContext, stateLinkAuthenticationService)
        {
        }

    }
}
