/*
 * Generic form action whose behaviour and placement are supplied after construction through
 * InitialiseAction.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.Records.ViewModels.Forms.Actions.General
{
    public class SimpleFormActionViewModel
        : BaseFormActionViewModel<IFormAction>
    {
        private Action _executeAction;
        /// <summary>
        /// Hamburger placement applies until InitialiseAction sets another display type.
        /// </summary>
        private FormActionDisplayType _displayType = FormActionDisplayType.Hamburger;

        public SimpleFormActionViewModel(ILogger<SimpleFormActionViewModel> logger, IUiContext context)
            : base(logger, context, null)
        {
        }

        public void InitialiseAction(Action executeAction, FormActionDisplayType displayType)
        {
            _executeAction = executeAction;
            _displayType = displayType;

            // Re-raises state so bindings pick up the new DisplayType.
            RaiseStatePropertyChanges();
        }

        public override FormActionDisplayType DisplayType => _displayType;

        protected override void Execute()
        {
            // Before InitialiseAction, executing does nothing.
            _executeAction?.Invoke();
        }
    }
}
