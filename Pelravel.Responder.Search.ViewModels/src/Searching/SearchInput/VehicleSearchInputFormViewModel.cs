/*
 * Vehicle search input form. It passes the spec's manual vehicle search input form to the shared
 * SearchInputFormViewModel base, along with the logger, authentication service, form factory and
 * form context. When the spec has no vehicle search, the null-conditional passes null as the form.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Search.Services;
using Pelravel.Responder.Search.Services.Factories;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchInput
{
    public class VehicleSearchInputFormViewModel : SearchInputFormViewModel
    {
        public VehicleSearchInputFormViewModel(ILogger<VehicleSearchInputFormViewModel> logger, ISpecService specService,
            ISearchFormFactory searchFormFactory, IFormViewModelContext formViewModelContext,
            IStateLinkAuthenticationService stateLinkAuthenticationService) : base(logger,
            specService.AvailableSpec.Searches.Vehicle?.ManualSearchInputForm, 
            stateLinkAuthenticationService, searchFormFactory, formViewModelContext)
        {
        }
    }
}
