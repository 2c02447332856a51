/*
 * Wraps an IForm as a view model that the parameterized view model factory can create and then
 * initialize with the form. All form handling is in BaseFormViewModel. The public constructor also
 * supplies a form action view model factory. The protected one leaves it out for derived types.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Extensions;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.FileHelper;
using Pelravel.Responder.Infrastructure.Util.Threading.TaskRunner;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.ViewModels.Forms.Actions;

namespace Pelravel.Responder.Records.ViewModels.Forms
{
  public class FormViewModel : BaseFormViewModel, IParameterizedViewModel<IForm>
  {
    public FormViewModel(ILogger<FormViewModel> logger, ILoggerFactory loggerFactory, IUiContext context, IFormActionViewModelFactory formActionViewModelFactory) : base(logger, loggerFactory, context, formActionViewModelFactory)
    {
    }

    protected FormViewModel(ILogger logger, ILoggerFactory loggerFactory, IUiContext context) : base(logger, loggerFactory, context)
    {
    }

    #region Public Methods

    /// <summary>
    /// Entry point of IParameterizedViewModel&lt;IForm&gt;: the given form goes unchanged to the
    /// base InitializeForm.
    /// </summary>
    public void Initialize(IForm model) => InitializeForm(model);

    #endregion Public Methods
  }
}
