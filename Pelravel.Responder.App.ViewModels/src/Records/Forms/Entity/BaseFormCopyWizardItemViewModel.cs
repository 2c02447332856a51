/*
 * Base for wizard steps that run after a form has been copied. It adds the target form's name,
 * taken from navigation, to the typed wizard-step base.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Entity
{
    /// <summary>
    /// Allows for interaction after the form has been copied into a new form. For example, prepopulate
    /// data based on the source form.
    /// </summary>
    public abstract class BaseFormCopyWizardItemViewModel<TInput, TResult> : BaseWizardItemViewModel<TInput, TResult>
    {
        /// <summary>
        /// Null until the first navigation sets it from the WizardTargetFormName parameter.
        /// </summary>
        protected string TargetFormName;

        protected BaseFormCopyWizardItemViewModel(ILogger<BaseFormCopyWizardItemViewModel<TInput, TResult>> logger,
            IUiContext uiContext) : base(logger, uiContext)
        {
        }

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            // Assigned before the base call, so the name is already in place while the base
            // handles navigation.
            TargetFormName = p.Get<string>("WizardTargetFormName");
            base.OnNavigatedTo(region, p);
        }
    }
}
