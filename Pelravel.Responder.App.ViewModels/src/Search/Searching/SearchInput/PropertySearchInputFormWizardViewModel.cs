/*
 * Wraps the property manual search form in the base search wizard; the form comes in through the
 * constructor and is forwarded unchanged with the logger and UI context.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput.Base;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput
{
    /// <summary>
    /// The generic argument ties this wizard to the property form type.
    /// </summary>
    public class PropertySearchInputFormWizardViewModel : BaseSearchInputWizardFormViewModel<PropertySearchInputFormViewModel>
    {
        public PropertySearchInputFormWizardViewModel(
            ILogger<PropertySearchInputFormWizardViewModel> logger,
            IUiContext uiContext,
            PropertySearchInputFormViewModel form)
            : base(logger, uiContext, form)
        {
        }
    }
    
}
