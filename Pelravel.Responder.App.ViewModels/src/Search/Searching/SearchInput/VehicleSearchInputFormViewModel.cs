/*
 * The vehicle search input form, built from the vehicle manual search input form in the available
 * spec and backed by the shared search form factory and the state link service, together with the
 * wizard wrapper that presents it.
 */
using Pelravel.Responder.App.Services.Search;
using Pelravel.Responder.App.Services.Search.Factories;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput.Base;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput
{
    public class VehicleSearchInputFormViewModel : BaseSearchInputFormViewModel
    {
        public VehicleSearchInputFormViewModel(
            ILogger<VehicleSearchInputFormViewModel> logger,
            IFormViewModelContext formViewModelContext,
            ISearchFormFactory searchFormFactory,
            IStateLinkAuthenticationService stateLinkAuthenticationService,
            ISpecService specService)
            : base(logger, formViewModelContext,
                specService.AvailableSpec.Searches.Vehicle?.ManualSearchInputForm,
                searchFormFactory, stateLinkAuthenticationService)
        {
        }
    }

    /// <summary>
    /// Wraps the vehicle form as a wizard form; all behaviour comes from the generic base.
    /// </summary>
    public class VehicleSearchInputWizardFormViewModel(
        ILogger<VehicleSearchInputWizardFormViewModel> logger,
        Pelravel.Responder.Infrastructure.ViewModels.Context.IUiContext uiContext,
        VehicleSearchInputFormViewModel form)
        : BaseSearchInputWizardFormViewModel<VehicleSearchInputFormViewModel>(logger, uiContext, form);
}
