/*
 * Specializes the error view model for a single form field. Issues are created against the owning
 * field view model, counts are computed by walking that field's tree, and filtering differs
 * between primitive and composite or list fields. The field's effective and intrinsic modes are
 * also mirrored as bindable properties and refreshed through the UI dispatcher whenever the field
 * raises ModeChanged. ErrorCounts and CreateIssueViewModel use ParentViewModel with the
 * null-forgiving operator, so Initialize must be given an IBaseFieldViewModel before they are
 * used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors
{
    public class BaseFieldDataErrorViewModel : BaseNodeDataErrorViewModel, IBaseFieldDataError
    {
        private readonly IField _field;
        private FieldMode _effectiveModeValue;
        private FieldMode _intrinsicModeValue;

        public BaseFieldDataErrorViewModel(IFormViewModelContext formContext, IField field):base(formContext, field)
        {
            _field = field;
            _field.ModeChanged += OnFieldModeChanged;
        }

        public override void Initialize(INodeViewModel nodeViewModel)
        {
            // Set before base.Initialize so that anything run by the base reset already sees the
            // parent field view model.
            ParentViewModel = nodeViewModel as IBaseFieldViewModel;
            base.Initialize(nodeViewModel);
        }

        public IBaseFieldViewModel? ParentViewModel { get; set; }

        private bool IsNonPrimitive => _field is ICompositeField or IListField;

        public override BaseDataErrorCounts ErrorCounts => BaseDataErrorCounts.CreateCounts(ParentViewModel!);

        protected override IssueViewModel CreateIssueViewModel(IIssue issue)
        {
            return new IssueViewModel(Context.UiContext, this, ParentViewModel!, issue);
        }

        protected override List<IssueViewModel> FilterSeverityIssues(IEnumerable<IssueViewModel> allIssues)
            => IsNonPrimitive ? allIssues.Where(FilterIssues).ToList() : allIssues.Where(FilterIssues).Take(1).ToList();

        /// <summary>
        /// Outside magic mode, a primitive field keeps only issues whose severity comes strictly
        /// before Warning, while composite and list fields also keep Warning. So a primitive field
        /// whose only issue is a Warning shows no error, but a list field with the same issue does.
        /// </summary>
        private bool FilterIssues(IssueViewModel x)
            => MagicMode?.IsOpen == true ? x.Issue.BlocksStage(MagicMode.FixingIssuesForStage) : IsNonPrimitive ? x.Severity <= ValidationSeverity.Warning : x.Severity < ValidationSeverity.Warning;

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

        private void OnFieldModeChanged(object? sender, EventArgs e)
        {
            // The mode properties are set through the dispatch service rather than on the thread
            // that raised ModeChanged.
            Context.UiContext.DispatchService.InvokeAsync(UpdateModes);
        }

        private void UpdateModes()
        {
            EffectiveModeValue = _field.EffectiveMode;
            IntrinsicModeValue = _field.IntrinsicMode;
        }

        public override void Destroy()
        {
            // Unsubscribed before base teardown so no mode update is queued for a destroyed view
            // model.
            _field.ModeChanged -= OnFieldModeChanged;
            base.Destroy();
        }
    }
}
