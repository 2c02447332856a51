/*
 * Binds a single-choice coded field to an auto-complete value and keeps SelectedCode and the
 * field's Value in step both ways. Picking a list item sets Value to that item's Code. Free text
 * with no item is passed to the field through SetValueFromEdit. SelectedCode is rebuilt from Value
 * after the model loads and after code bindings change. A non-empty unrepresentable value replaces
 * it on load so that text stays visible.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;
using Pelravel.Responder.Infrastructure.ViewModels.AutoCompleteBox;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
	public class BaseChoiceFieldViewModel<TField> : BaseCodeFieldViewModel<Code, TField>
		where TField : class, IChoiceField
	{
		private AutoCompleteValue _selectedCode;

		public BaseChoiceFieldViewModel(TField choiceField,
			ILogger<BaseChoiceFieldViewModel<TField>> logger,
			ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext)
			: base(choiceField, logger, parentViewModel, formViewModelContext)
		{
		}

		public AutoCompleteValue SelectedCode
		{
			get => _selectedCode;
			set
			{
				// The field is written only when the selection actually changes.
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
				// SetProperty on the backing field raises the change without running the setter,
				// so the field's Value is left untouched.
				SetProperty(ref _selectedCode, new AutoCompleteValue(unrepresentableValue), nameof(SelectedCode));
			}
		}

		protected override CodeViewModel ToCodeViewModel(Code code, TField field) => code?.ToCodeViewModel(field);

		protected override void DispatchCodeBindingChanged()
		{
			base.DispatchCodeBindingChanged();
			UpdateSelectedCodeFromValue();
		}

		private void UpdateValueFromSelectedCode() => RunUpdateAction(() =>
		{
			if (SelectedCode.Item != null)
			{
				// If Item is not a CodeViewModel, the cast yields null and Value is cleared.
				UpdateValueFromSelectedCode(SelectedCode.Item as CodeViewModel);
			}
			else
			{
				Field.SetValueFromEdit(SelectedCode.Text);
			}
		});

		private void UpdateSelectedCodeFromValue() => RunUpdateAction(() =>
		{
			var selectedCode = Field.Value.ToCodeViewModel(Field);
			// A value with no matching code gives the default AutoCompleteValue.
			var newValue = selectedCode != null ? new AutoCompleteValue(selectedCode, selectedCode.ToString()) : default;
			if (!Equals(SelectedCode, newValue))
			{
				// The backing field is written directly so the setter does not push the same value
				// back into the field.
				_selectedCode = newValue;
				RaisePropertyChanged(nameof(SelectedCode));
			}
		});

		private void UpdateValueFromSelectedCode(CodeViewModel selectedCode)
		{
			Value = selectedCode?.Code;
		}
	}
}
