/*
 * Manual organization search form: it hands the base search form the organization manual form from
 * the available spec, together with the form context, search form factory and authentication
 * service, and adds nothing else.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Search;
using Pelravel.Responder.App.Services.Search.Factories;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput.Base;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput
{

    public class OrganizationSearchInputFormViewModel : BaseSearchInputFormViewModel
    {

        /// <summary>
        /// The ?. passes null as the form spec when the available spec has no organization search
        /// entry.
        /// </summary>
        public OrganizationSearchInputFormViewModel(
            ILogger<OrganizationSearchInputFormViewModel> logger,
            IFormViewModelContext formViewModelContext,
            ISearchFormFactory searchFormFactory,
            IStateLinkAuthenticationService stateLinkAuthenticationService,
            ISpecService specService)
            : base(logger, formViewModelContext, specService.AvailableSpec.Searches.Organization?.ManualSearchInputForm, searchFormFactory, stateLinkAuthenticationService)
        {

        }

    }

}
