/*
 * Barcode-driven variant of the search input form. It keeps all the base form's form creation,
 * submission and state-link handling, and changes only whether it shows as a tab.
 */
using Pelravel.Responder.App.Services.Search;
using Pelravel.Responder.App.Services.Search.Factories;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput.Base;

public abstract class BaseBarcodeSearchInputFormViewModel : BaseSearchInputFormViewModel
{
    protected BaseBarcodeSearchInputFormViewModel(ILogger<BaseBarcodeSearchInputFormViewModel> logger,
        IFormViewModelContext formViewModelContext,
        string inputFormName,
        ISearchFormFactory searchFormFactory,
        IStateLinkAuthenticationService stateLinkAuthenticationService)
        : base(logger, formViewModelContext, inputFormName, searchFormFactory, stateLinkAuthenticationService)
    {
    }

    /// <summary>
    /// Always hidden as a tab, whatever SearchInfo holds.
    /// </summary>
    public override bool IsTabVisible => false;
}
