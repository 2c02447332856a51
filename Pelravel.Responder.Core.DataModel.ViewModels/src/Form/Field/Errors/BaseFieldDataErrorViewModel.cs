/*
 * Specialises the node error view for one form field. It tracks the field's effective and
 * intrinsic modes. For fields that are neither composite nor list fields, it shows at most one
 * issue and hides incomplete-required-value issues unless they block the magic-mode stage. Mode
 * changes arrive through the field's ModeChanged event and are copied through the UI dispatcher,
 * and Destroy removes that subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors
{
    public class BaseFieldDataErrorViewModel : BaseNodeDataErrorViewModel, IBaseFieldDataError
    {
        private readonly IField _field;
        private FieldMode _effectiveModeValue;
        private FieldMode _intrinsicModeValue;

        public BaseFieldDataErrorViewModel(IFormViewModelContext formContext, IField field) : base(formContext, field)
        {
            _field = field;
            _field.ModeChanged += OnFieldModeChanged;
            UpdateModes();
        }

        public override void Initialize(INodeViewModel nodeViewModel)
        {
            // Set before base.Initialize, because that calls ResetError, which builds issue view
            // models with ParentViewModel. A node that is not a field view model leaves it null.
            ParentViewModel = nodeViewModel as IBaseFieldViewModel;
            base.Initialize(nodeViewModel);
        }

        public FieldMode EffectiveModeValue
        {
            get => _effectiveModeValue;
            private set => SetProperty(ref _effectiveModeValue, value);
        }

        public FieldMode IntrinsicModeValue
        {
            get => _intrinsicModeValue;
            private set => SetProperty(ref _intrinsicModeValue, value);
        }

        public IBaseFieldViewModel ParentViewModel { get; set; }

        private bool IsNonPrimitive => _field is ICompositeField or IListField;
        public override NestedErrorCounts NestedErrorCounts => NestedErrorCounts.CreateCounts(ParentViewModel);

        protected override IssueViewModel CreateIssueViewModel(IIssue issue) => new IssueViewModel(Context.UiContext, this, ParentViewModel, issue);

        protected override void FilterIssues(IReadOnlyList<IssueViewModel> allIssues, out IssueCollection magicModeIssues, out IssueCollection visibleIssues)
        {
            base.FilterIssues(allIssues, out magicModeIssues, out visibleIssues);

            if (!IsNonPrimitive)
            {
                // Example for a single-value field with sorted issues A and B, where A blocks the
                // magic-mode stage: the base gives magic [A] and visible [A, B], and here both
                // become [A]. With no magic issue, visible keeps only its first item.
                magicModeIssues = new IssueCollection(magicModeIssues.Take(1));
                visibleIssues = magicModeIssues.Count > 0 ? magicModeIssues : new IssueCollection(visibleIssues.Take(1));
            }
        }

        protected override bool IsVisibleIssue(IssueViewModel issueVm)
        {
            if (IsNonPrimitive)
            {
                return base.IsVisibleIssue(issueVm);
            }

            return issueVm.Issue.Source != IssueSource.IncompleteRequiredValue;
        }

        private void OnFieldModeChanged(object sender, EventArgs e)
        {
            // Routes the update through the dispatcher, so the bound mode properties change there
            // rather than on whatever thread raised ModeChanged.
            Context.UiContext.DispatchService.InvokeAsync(UpdateModes);
        }

        private void UpdateModes()
        {
            EffectiveModeValue = _field.EffectiveMode;
            IntrinsicModeValue = _field.IntrinsicMode;
        }

        public override void Destroy()
        {
            _field.ModeChanged -= OnFieldModeChanged;
            base.Destroy();
        }
    }
}
