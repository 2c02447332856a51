/*
 * Manual organization search input form that takes its form name from the organization search's
 * manual input form in the available spec. If the spec has no organization search, the name is
 * null and the base creates no form during construction.
 */
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Search.Services;
using Pelravel.Responder.Search.Services.Factories;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchInput
{
    public class OrganizationSearchInputFormViewModel : SearchInputFormViewModel
    {
        public OrganizationSearchInputFormViewModel(
            ILogger<OrganizationSearchInputFormViewModel> logger,
            ISpecService specService,
            ISearchFormFactory searchFormFactory,
            IFormViewModelContext context,
            IStateLinkAuthenticationService stateLinkAuthenticationService) 
            : base(logger, specService.AvailableSpec.Searches.Organization?.ManualSearchInputForm, stateLinkAuthenticationService, searchFormFactory, context)
        {
        }
    }
}
