/*
 * Wraps the person manual search form in the base search wizard; the form comes in through the
 * constructor and is forwarded unchanged with the logger and UI context.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput.Base;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput
{
    /// <summary>
    /// The generic argument ties this wizard to the person form type.
    /// </summary>
    public class PersonSearchInputFormWizardViewModel : BaseSearchInputWizardFormViewModel<PersonSearchInputFormViewModel>
    {
        public PersonSearchInputFormWizardViewModel(
            ILogger<PersonSearchInputFormWizardViewModel> logger,
            IUiContext uiContext,
            PersonSearchInputFormViewModel form)
            : base(logger, uiContext, form)
        {
        }
    }
    
}
