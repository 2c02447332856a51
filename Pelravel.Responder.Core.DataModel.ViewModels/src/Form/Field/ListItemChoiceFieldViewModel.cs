/*
 * Binds a list-item choice field to an auto-complete box by keeping the selected AutoCompleteValue
 * and the field's string Value in step. Loading from the model selects the choice whose Id equals
 * Value. Picking in the box writes that choice's Id back, or passes the typed text to the model
 * when no choice item is selected. Both directions run inside RunUpdateAction.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    using System.Linq;
    using Data;
    using Microsoft.Extensions.Logging;
    using Pelravel.Responder.Core.DataModel.Services.Form.Field;
    using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
    using Pelravel.Responder.Infrastructure.ViewModels.AutoCompleteBox;
    using Pelravel.Responder.Infrastructure.ViewModels.Context;

    public class ListItemChoiceFieldViewModel : BaseListItemChoiceFieldViewModel<string, IListItemChoiceField>
    {
        private AutoCompleteValue _selectedCode;

        public ListItemChoiceFieldViewModel(
            IListItemChoiceField primitiveField,
            ILogger<ListItemChoiceFieldViewModel> logger,
            ICompositeNodeViewModel parentViewModel,
            IFormViewModelContext formViewModelContext) : base(primitiveField, logger, parentViewModel, formViewModelContext)
        {
        }

        protected override void LoadFromModel()
        {
            base.LoadFromModel();
            UpdateSelectedFromValue();
        }

        public AutoCompleteValue SelectedCode
        {
            get
            {
                return _selectedCode;
            }

            set
            {
                // Value is written back only when SetProperty reports that the selection actually
                // changed.
                if (SetProperty(ref _selectedCode, value))
                {
                    UpdateValueFromSelectedCode();
                }
            }
        }

        private void UpdateSelectedFromValue()
        {
            RunUpdateAction(() =>
                {
                    var code = Codes.FirstOrDefault(x => x.Id == Value);
                    // When no choice has the stored Id, an empty AutoCompleteValue is selected
                    // rather than null, so later reads of SelectedCode.Item still find a value.
                    SelectedCode = code != null ? new AutoCompleteValue(code, code.Label) : new AutoCompleteValue();
                });
        }

        private void UpdateValueFromSelectedCode()
        {
            RunUpdateAction(() =>
                {
                    if (SelectedCode.Item != null)
                    {
                        // An item that is not a ListItemChoiceViewModel sets Value to null.
                        UpdateValueFromSelectedCode(SelectedCode.Item as ListItemChoiceViewModel);
                    }
                    else
                    {
                        Field.SetValueFromEdit(SelectedCode.Text);
                    }
                });
        }

        private void UpdateValueFromSelectedCode(ListItemChoiceViewModel selectedCode)
        {
            Value = selectedCode?.Id;
        }

        protected override void UpdateSelectedLabels(ListItemChoiceViewModel listItemChoiceViewModel)
        {
            // SelectedCode is rebuilt only when the relabelled choice is the one currently
            // selected, so the box shows the new label; other choices are ignored.
            if (Equals(SelectedCode.Item, listItemChoiceViewModel))
            {
                SelectedCode = new AutoCompleteValue(listItemChoiceViewModel, listItemChoiceViewModel.Label);
            }
        }
    }
}
