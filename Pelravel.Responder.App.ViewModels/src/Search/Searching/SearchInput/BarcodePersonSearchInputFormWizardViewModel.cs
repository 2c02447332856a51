/*
 * Wraps the person barcode search form in the base barcode wizard; the form comes in through the
 * constructor and is forwarded unchanged with the logger and UI context.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput.Base;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput
{
    /// <summary>
    /// The generic argument ties this wizard to the person barcode form type.
    /// </summary>
    public class BarcodePersonSearchInputFormWizardViewModel : BaseBarcodeSearchInputFormWizardViewModel<BarcodePersonSearchInputFormViewModel>
    {
        public BarcodePersonSearchInputFormWizardViewModel(
            ILogger<BarcodePersonSearchInputFormWizardViewModel> logger,
            IUiContext uiContext,
            BarcodePersonSearchInputFormViewModel form)
            : base(logger, uiContext, form)
        {
        }
    }
    
}
