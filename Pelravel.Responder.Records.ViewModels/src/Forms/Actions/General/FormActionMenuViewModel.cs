/*
 * Hamburger menu container for form actions, with an empty label and its children managed by the
 * base menu class.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.Records.ViewModels.Forms.Actions.General
{
    public class FormActionMenuViewModel : BaseFormActionMenuViewModel
    {
        /// <summary>
        /// Passes an empty label, since a hamburger entry displays no text.
        /// </summary>
        public FormActionMenuViewModel(ILogger<FormActionMenuViewModel> logger, IUiContext context) : base(logger, context, string.Empty)
        {
        }

        public override FormActionDisplayType DisplayType => FormActionDisplayType.Hamburger;
    }
}
