/*
 * Person barcode search form: it hands the base barcode form the person barcode form from the
 * available spec, together with the form context, search form factory and authentication service,
 * and adds nothing of its own.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Search;
using Pelravel.Responder.App.Services.Search.Factories;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput.Base;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput
{

    public class BarcodePersonSearchInputFormViewModel : BaseBarcodeSearchInputFormViewModel
    {

        /// <summary>
        /// The ?. passes null as the form spec when the available spec has no person search entry.
        /// </summary>
        public BarcodePersonSearchInputFormViewModel(
            ILogger<BarcodePersonSearchInputFormViewModel> logger,
            IFormViewModelContext formViewModelContext,
            ISearchFormFactory searchFormFactory,
            IStateLinkAuthenticationService stateLinkAuthenticationService,
            ISpecService specService)
            : base(logger, formViewModelContext, specService.AvailableSpec.Searches.Person?.BarcodeSearchInputForm, searchFormFactory, stateLinkAuthenticationService)
        {

        }

    }

}
