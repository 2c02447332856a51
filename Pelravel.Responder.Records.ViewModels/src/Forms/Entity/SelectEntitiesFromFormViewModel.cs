/*
 * Lists the entities in a source form that can be copied into the target form, lets the user tick
 * them, and returns the ticked ones together with the form's id, category, distribution flag and
 * case number. When input arrives, the target form's non-list entities are registered first. The
 * source form's matching nodes then become selectable rows, ticked by default. For each non-list
 * master entity at most one row is kept ticked, because the selection handler and select-all both
 * consult the shared _singleSelectableEntities map.
 */
namespace Pelravel.Responder.Records.ViewModels.Forms.Entity
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Infrastructure.Util.Extensions;
    using Core.Configuration.Models.Shared;
    using Core.Configuration.Models.Shared.Binding;
    using Core.DataModel.Services.Form;
    using Core.DataModel.Services.Form.Entity;
    using Core.DataModel.Services.Form.Field;
    using Core.DataModel.Services.Form.Node;
    using Core.DataModel.Services.Form.ValueSource;
    using Infrastructure.ViewModels.Context;
    using Infrastructure.ViewModels.MvvmSupport.Command;
    using Microsoft.Extensions.Logging;
    using Services.Model;

    public class SelectEntitiesFromFormViewModel : BaseFormCopyWizardItemViewModel<IForm, IFormCopyEntityData>
    {
        private readonly ILogger<SelectEntitiesFromFormViewModel> _logger;
        private readonly IUiContext _uiContext;
        private readonly IEntitiesProvider _entitiesProvider;

        /// <summary>
        /// Stays null until the target form has an entry in the entity map and the source form
        /// yields nodes. CanComplete is false while it is null.
        /// </summary>
        private List<EntitySelectableViewModel> _entities;
        private bool _isLoadingForm;
        private string _caseNumberPrompt;
        private IForm _form;
        private IPrimitiveField _caseNumberField;
        private ActionCommand _clearCommand;
        private ActionCommand _selectAllCommand;
        /// <summary>
        /// Keys exist only for the target form's non-list entities, and each value tracks the
        /// currently ticked row for that entity.
        /// </summary>
        private readonly Dictionary<MasterEntity, EntitySelectableViewModel> _singleSelectableEntities = new Dictionary<MasterEntity, EntitySelectableViewModel>();

        public SelectEntitiesFromFormViewModel(
            ILogger<SelectEntitiesFromFormViewModel> logger,
            IUiContext uiContext,
            IEntitiesProvider entitiesProvider)
        {
            _logger = logger;
            _uiContext = uiContext;
            _entitiesProvider = entitiesProvider;
            Title = ViewModels.Properties.Resources.Records_CopyFrom;
        }

        public List<EntitySelectableViewModel> Entities
        {
            get => _entities;
            private set => SetProperty(ref _entities, value);
        }

        public bool IsLoadingForm
        {
            get => _isLoadingForm;
            private set => SetProperty(ref _isLoadingForm, value);
        }

        public string CaseNumberPrompt
        {
            get => _caseNumberPrompt;
            private set => SetProperty(ref _caseNumberPrompt, value);
        }

        public ActionCommand ClearCommand =>
            _clearCommand ?? (_clearCommand = new ActionCommand(() => SetAllCheckboxes(false)));

        public ActionCommand SelectAllCommand =>
            _selectAllCommand ?? (_selectAllCommand = new ActionCommand(() => SetAllCheckboxes(true)));

        protected override void OnInputLoaded(IForm form)
        {
            // Target entities must be registered before rows are created and ticked, or select-all
            // would not limit each single entity to one row.
            LoadTargetEntities();
            LoadEntities(form);
        }

        private void LoadTargetEntities()
        {
            _entitiesProvider.FormNameToEntityMap.TryGetValue(TargetFormName, out var entityInfos);
            if (entityInfos != null)
            {
                foreach (var entityInfo in entityInfos)
                {
                    // _singleSelectableEntities maps a MasterEntity to _the_ single entity that the user wants to copy.
                    // The value is null until one is selected.
                    if (!entityInfo.IsList)
                    {
                        // Dictionary.Add throws if two non-list entries share a MasterEntity.
                        _singleSelectableEntities.Add(entityInfo.MasterEntity, null);
                    }
                }
            }
        }

        private void LoadEntities(IForm form)
        {
            IsLoadingForm = true;
            _form = form;

            GetEntitiesFromForm(form);

            var caseNumberField = form.GetWorkflowField(WorkflowBindingItem.BitId_CaseNumber);
            // A missing case number field counts as no value and selects the no-case-number
            // prompt.
            CaseNumberPrompt = caseNumberField?.ToFieldDisplayValue().HasValueOrUnrepresentable == true
                ? ViewModels.Properties.Resources.Records_CopyDialogCaseNumber
                : ViewModels.Properties.Resources.Records_CopyDialogNoCaseNumber;

            IsLoadingForm = false;
            // Raised after the loading flag is cleared, so CanComplete is re-evaluated against the
            // final state.
            RaiseCanCompleteChanged();
        }

        private void GetEntitiesFromForm(IForm form)
        {
            if (_entitiesProvider.FormNameToEntityMap.TryGetValue(TargetFormName, out var entityInfos))
            {
                // Only nodes whose source matches one of the target form's master entities become
                // rows.
                var entities = entityInfos.Select(x => x.MasterEntity).ToHashSet();
                var nodes = form.FindAllEntitySourceNodes(entities);
                Entities = nodes?.Select(CreateItem).ToList();
                // Rows start unticked in CreateItem, and ticking them here goes through the
                // selection logic. With two rows for the same non-list entity A, the first is
                // ticked and recorded for A, and the second is skipped.
                SetAllCheckboxes(true);

                _caseNumberField = form.GetWorkflowField(WorkflowBindingItem.BitId_CaseNumber);
            }
        }

        protected override IFormCopyEntityData GetResult()
        {
            // The case number is passed as the field's edit string, or null when the form has no
            // case number field. Only ticked rows contribute entity data.
            return new FormCopyEntityData(
                _form.Id, 
                _form.MetaData.FormCategory,
                _form.IsManagedByDistribution,
                _caseNumberField?.ToEditString(), 
                Entities.Where(x => x.IsSelected).Select(x => x.GetEntityData()).ToList());
        }

        private EntitySelectableViewModel CreateItem(INode node)
        {
            var item = new EntitySelectableViewModel(node, false);
            // Every subscription made here is removed in DestroyItem during Destroy.
            item.IsSelectedChanged += ItemOnIsSelectedChanged;
            return item;
        }

        private void DestroyItem(EntitySelectableViewModel item)
        {
            item.IsSelectedChanged -= ItemOnIsSelectedChanged;
        }

        private void ItemOnIsSelectedChanged(object sender, EventArgs e)
        {
            if (sender is EntitySelectableViewModel item)
            {
                if (item.MasterEntity is { } masterEntity)
                {
                    // Rows whose master entity is not a key, such as list entities, need no
                    // bookkeeping and are left as they are.
                    if (_singleSelectableEntities.TryGetValue(masterEntity, out var existingSelected))
                    {
                        if (item.IsSelected)
                        {
                            // The previously ticked row is unticked without raising its event, so
                            // the handler is not re-entered for it.
                            existingSelected?.UpdateIsSelectedWithoutEvent(false);
                            _singleSelectableEntities[masterEntity] = item;
                        }
                        else
                        {
                            // Unticking clears the entry, which lets select-all tick a row for
                            // this entity again.
                            _singleSelectableEntities[masterEntity] = null;
                        }
                    }
                }
            }

            // Runs for every row change, including changes to list entities.
            RaiseCanCompleteChanged();
        }

        protected override bool CanComplete()
        {
            return !IsLoadingForm && Entities != null;
        }

        private void SetAllCheckboxes(bool isSelected)
        {
            if (Entities == null)
            {
                return;
            }

            foreach (var item in Entities)
            {
                if (isSelected) // only applies when selecting all. unSelectAll should still mark an available row as unSelected.
                {
                    // For entities that are not lists, only allow a single item in the selection list.
                    if (item.MasterEntity is { } masterEntity)
                    {
                        // A non-list entity that already has a ticked row is skipped, so the
                        // existing choice is kept and no second row is ticked.
                        if (_singleSelectableEntities.TryGetValue(masterEntity, out var selected) && selected != null)
                        {
                            continue; // just skip it.
                        }
                    }
                }

                // Unticking all reaches every row, and the handler then clears each single-entity
                // entry.
                item.IsSelected = isSelected;
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            // Releases each row's subscription to the selection handler.
            Entities?.ForEach(DestroyItem);
        }
    }
}
