/*
 * Adapts the shared form view model base so the parameterized factory can create it from an IForm;
 * Initialize is that entry point and passes the model to the base's InitializeForm. The public
 * constructor also takes the action view model factory, while the protected one omits it.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.ViewModels.Forms.Actions;

namespace Pelravel.Responder.Records.ViewModels.Forms
{
    public class FormViewModel : BaseFormViewModel, IParameterizedViewModel<IForm>
    {
        public FormViewModel(ILogger<FormViewModel> logger, ILoggerFactory loggerFactory, IUiContext context, IFormActionViewModelFactory formActionViewModelFactory) : base(
            logger, loggerFactory, context, formActionViewModelFactory)
        {
        }

        protected FormViewModel(ILogger logger, ILoggerFactory loggerFactory, IUiContext context) : base(logger, loggerFactory, context)
        {
        }

        public void Initialize(IForm model)
        {
            InitializeForm(model);
        }
    }
}
