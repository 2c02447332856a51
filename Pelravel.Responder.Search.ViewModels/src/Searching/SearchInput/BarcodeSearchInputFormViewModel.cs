/*
 * Shared base for the person and vehicle barcode search forms. Its constructor only reorders its
 * arguments into the base order, where the state link service comes before the factory and
 * context.
 */
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Search;
using Pelravel.Responder.Search.Services;
using Pelravel.Responder.Search.Services.Factories;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchInput
{
    public abstract class BarcodeSearchInputFormViewModel : SearchInputFormViewModel, IBarcodeSearchInputFormViewModel
    {

        protected BarcodeSearchInputFormViewModel(
            ILogger<BarcodeSearchInputFormViewModel> logger, 
            string inputFormName, 
            ISearchFormFactory searchFormFactory,
            IFormViewModelContext context, 
            IStateLinkAuthenticationService stateLinkAuthenticationService)
            : base(logger, inputFormName, stateLinkAuthenticationService, searchFormFactory, context)
        {
        }
        /// <summary>
        /// Hides the tab in every search context, overriding the base rule that hides it only for
        /// entity searches.
        /// </summary>
        public override bool IsTabVisible => false;
    }
}
