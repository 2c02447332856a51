/*
 * Keeps a single-choice list item field's string value and its autocomplete selection in step in
 * both directions. Loading from the model picks the code whose Id equals the value. Setting
 * SelectedCode writes back the chosen code's Id, or, when free text has no chosen item, passes the
 * text to Field.SetValueFromEdit. Both directions run inside RunUpdateAction.
 */
using System.Linq;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Messages;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.AutoCompleteBox;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class ListItemChoiceFieldViewModel : BaseListItemChoiceFieldViewModel<string, IListItemChoiceField>
{
    private AutoCompleteValue _selectedCode;

    public ListItemChoiceFieldViewModel(IListItemChoiceField primitiveField, ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext) : base(primitiveField, parentViewModel, formViewModelContext)
    {
    }

    protected override void LoadFromModel()
    {
        base.LoadFromModel();
        UpdateSelectedFromValue();
    }

    public AutoCompleteValue SelectedCode
    {
        get => _selectedCode;
        set
        {
            // Write-back happens only when SetProperty reports a changed value.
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
            // When no code matches, SelectedCode becomes an empty AutoCompleteValue rather than
            // null.
            SelectedCode = code != null ? new AutoCompleteValue(code, code.Label) : new AutoCompleteValue();
        });
    }

    private void UpdateValueFromSelectedCode()
    {
        RunUpdateAction(() =>
        {
            if (SelectedCode.Item != null)
            {
                UpdateValueFromSelectedCode(SelectedCode.Item as ListItemChoiceViewModel);
                return;
            }

            Field.SetValueFromEdit(SelectedCode.Text);
        });
    }

    private void UpdateValueFromSelectedCode(ListItemChoiceViewModel selectedCode)
    {
        // A null choice clears the value.
        Value = selectedCode?.Id;
    }

    protected override void UpdateSelectedLabels(ListItemChoiceViewModel listItemChoiceViewModel)
    {
        // Only the currently selected choice is rebuilt, so its displayed text follows a
        // relabelled code.
        if (Equals(SelectedCode.Item, listItemChoiceViewModel))
        {
            SelectedCode = new AutoCompleteValue(listItemChoiceViewModel, listItemChoiceViewModel.Label);
        }
    }
}
