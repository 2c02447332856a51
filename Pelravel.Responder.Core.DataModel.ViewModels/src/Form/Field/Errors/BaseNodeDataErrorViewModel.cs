/*
 * Feeds a form node's effective issues into the base error view and records which completion
 * stages the node blocks. Changes to the node's issues or to its complete status are posted to the
 * UI dispatcher, which reruns ResetError. Destroy detaches both handlers.
 */
using System;
using System.Collections.Generic;

using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors
{
    public class BaseNodeDataErrorViewModel : BaseDataErrorViewModel, IBaseNodeDataError
    {
        private readonly INode _node;
        private CompletenessStage _blockedStages;

        public BaseNodeDataErrorViewModel(IFormViewModelContext formContext, INode node) : base(formContext)
        {
            _node = node;
            // Both events lead to the same full rebuild, and posting through the dispatcher keeps
            // that rebuild off the thread that raised the event.
            _node.Issues.EffectiveIssuesChanged += IssuesOnEffectiveIssuesChanged;
            _node.CompleteStatusChanged += OnCompleteStatusChanged;
        }

        public CompletenessStage BlockedStages
        {
            get => _blockedStages;
            private set => SetProperty(ref _blockedStages, value);
        }

        private void OnCompleteStatusChanged(object sender, EventArgs e)
        {
            Context.UiContext.DispatchService.InvokeAsync(ResetError);
        }

        private void IssuesOnEffectiveIssuesChanged(object sender, EventArgs e)
        {
            Context.UiContext.DispatchService.InvokeAsync(ResetError);
        }

        /// <summary>
        /// BlockedStages is refreshed even when no issues remain. A null or empty issue set clears
        /// the lists, and any other set rebuilds them from scratch.
        /// </summary>
        protected override void ResetError()
        {
            BlockedStages = _node.BlockedStages;

            IReadOnlyCollection<IIssue> issues = _node.Issues?.EffectiveIssues;

            if (issues is null or { Count: 0 })
            {
                ClearIssues();
            }
            else
            {
                ShowIssues(issues);
            }
        }

        /// <summary>
        /// Builds the error view for a whole form. It watches the root node and is initialized with
        /// the given view model, which loads the current issues at once.
        /// </summary>
        public static BaseNodeDataErrorViewModel CreateFormDataError(IFormViewModelContext formContext, IRootNode formRootNode, INodeViewModel parentNode)
        {
            BaseNodeDataErrorViewModel viewModel = new BaseNodeDataErrorViewModel(formContext, formRootNode);

            viewModel.Initialize(parentNode);

            return viewModel;
        }

        public override void Destroy()
        {
            _node.Issues.EffectiveIssuesChanged -= IssuesOnEffectiveIssuesChanged;
            _node.CompleteStatusChanged -= OnCompleteStatusChanged;
            base.Destroy();
        }
    }
}
