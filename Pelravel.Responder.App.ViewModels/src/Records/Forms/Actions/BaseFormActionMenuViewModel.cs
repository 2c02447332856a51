/*
 * Forms the base for form actions shown as a menu of child items. Its own command body does
 * nothing, and destroying it runs the base cleanup and then destroys each child.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Actions
{
    public abstract class BaseFormActionMenuViewModel : BaseFormActionViewModel<IFormAction>
    {
        protected BaseFormActionMenuViewModel(
            ILogger<BaseFormActionMenuViewModel> logger,
            IUiContext context,
            string label, FormActionDisplayType displayType = FormActionDisplayType.Secondary)
            : base(logger, context, label, displayType)
        {
        }

        protected override void Execute()
        {
            //Menu buttons cannot be directly invoked. Intentionally left blank.
        }

        public override void Destroy()
        {
            base.Destroy();

            // A null Children skips the cascade, and otherwise each child is destroyed after this
            // item's own state-change subscription is removed.
            if (Children == null) return;
            foreach (var child in Children)
            {
                child.Destroy();
            }
        }
    }
}
