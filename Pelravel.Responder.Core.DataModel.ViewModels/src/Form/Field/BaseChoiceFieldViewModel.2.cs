using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;
using Pelravel.Responder.Infrastructure.ViewModels.AutoCompleteBox;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class BaseChoiceFieldViewModel<TField> : BaseCodeFieldViewModel<Code, TField>
    where TField : class, IChoiceField
{
    private AutoCompleteValue _selectedCode;

    public BaseChoiceFieldViewModel(TField choiceField, ICompositeNodeViewModel parentViewModel,
        IFormViewModelContext formViewModelContext)
        : base(choiceField, parentViewModel, formViewModelContext)
    {
    }

    public AutoCompleteValue SelectedCode
    {
        get => _selectedCode;
        set
        {
            if (SetProperty(ref _selectedCode, value))
            {
                UpdateValueFromSelectedCode();
            }
        }
    }

    protected override void LoadFromModel()
    {
        base.LoadFromModel();

        UpdateSelectedCodeFromValue();

        var unrepresentableValue = Field.UnrepresentableValue;

        if (!string.IsNullOrEmpty(unrepresentableValue))
        {
            // We can't assume that the selected code is a code view model, since we may have a non-representable value.
            SetProperty(ref _selectedCode, new AutoCompleteValue(unrepresentableValue));
        }
    }

    protected override CodeViewModel ToCodeViewModel(Code code, TField field)
    {
        if (code == null)
        {
            return null;
        }

        // Call the extension method here since that one knows how to deal with the different
        // choice field subtypes
        return code.ToCodeViewModel(field);
    }

    protected override void DispatchCodeBindingChanged()
    {
        base.DispatchCodeBindingChanged();
        UpdateSelectedCodeFromValue();
    }

    private void UpdateValueFromSelectedCode()
    {
        RunUpdateAction(() =>
        {
            if (SelectedCode.Item != null)
            {
                UpdateValueFromSelectedCode(SelectedCode.Item as CodeViewModel);
            }
            else
            {
                // if there is no item on the value, then it is available for editing

                // set the text in the value object directly
                Field.SetValueFromEdit(SelectedCode.Text);
            }
        });
    }

    private void UpdateSelectedCodeFromValue()
    {
        RunUpdateAction(() =>
        {
            var selected = Field.Value.ToCodeViewModel(Field);
            var newSelected = selected == null
                ? default
                : new AutoCompleteValue(selected, selected.ToString());
            if (!Equals(SelectedCode, newSelected))
            {
                _selectedCode = newSelected;
                RaisePropertyChanged(nameof(SelectedCode));
            }
        });
    }

    private void UpdateValueFromSelectedCode(CodeViewModel selectedCode)
    {
        Value = selectedCode?.Code;
    }
}
