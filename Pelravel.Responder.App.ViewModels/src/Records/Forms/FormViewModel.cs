/*
 * Form view model created by the parameterized view model factory, which passes it the form and
 * navigation context through Initialize. Initialize forwards both to the base InitializeForm. The
 * public constructor takes a form action factory; the protected one, for subclasses, does not.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.App.ViewModels.Records.Forms
{
    public class FormViewModel : BaseFormViewModel, IParameterizedViewModel<IForm, INavigationContext>
    {
        public FormViewModel(ILogger<FormViewModel> logger, ILoggerFactory loggerFactory, IUiContext uiContext,
            IFormActionViewModelFactory formActionViewModelFactory) : base(logger, loggerFactory, uiContext,
            formActionViewModelFactory)

        {
        }

        protected FormViewModel(ILogger<FormViewModel> logger, ILoggerFactory loggerFactory, IUiContext uiContext)
            : base(logger, loggerFactory, uiContext)
        {
        }

        public void Initialize(IForm model, INavigationContext navigationContext)
        {
            InitializeForm(model, navigationContext);
        }
    }
}
