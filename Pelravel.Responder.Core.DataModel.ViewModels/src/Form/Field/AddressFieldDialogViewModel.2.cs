/*
 * Runs a dialog that edits one address field. AddressFieldDialogParameter bundles the target field
 * with a predicate that gates acceptance and an action that writes the result. OnShown loads the
 * field into a single AddressFieldValueViewModel, hands that same instance to every input tab and
 * selects one tab. Changes to the address, the location or the verifying state re-evaluate the OK
 * command. OK writes Value.ToValue() through the parameter and closes the dialog, and OnClosed
 * unsubscribes and destroys the value and all inputs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.ViewModels.Common;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
	public class AddressFieldDialogParameter
	{
		/// <summary>
		/// The short form accepts every value and writes the result straight back through the
		/// field's SetValueFromEdit.
		/// </summary>
		public AddressFieldDialogParameter(IAddressField field)
			: this(field, x => true,
				(x) => field.SetValueFromEdit(x))
		{ }

		public AddressFieldDialogParameter(IAddressField field, Func<AddressValue, bool> canSetValue, Action<AddressValue> setValue)
		{
			Field = field;
			CanSetValue = canSetValue;
			SetValue = setValue;
		}

		public IAddressField Field { get; }

		public Func<AddressValue, bool> CanSetValue { get; }

		public Action<AddressValue> SetValue { get; }
	}

	public class AddressFieldDialogViewModel : BaseDialogViewModel
	{
		private AddressFieldDialogParameter _parameter;

		private ActionCommand _okCommand;
		private ActionCommand _clearCommand;

		private bool _hasValidAddress;

		public AddressFieldDialogViewModel(IUiDispatchService dispatchService, ILogger<BaseDialogViewModel> logger,
			IGisServiceAddressVerification addressVerification, IEnumerable<AddressFieldInputViewModelBase> inputs) : base(logger)
		{
			Title = Resources.DataModel_Address;

			// All input tabs share this one instance, so an edit made in one tab is visible in the
			// others.
			Value = new AddressFieldValueViewModel(addressVerification, dispatchService);
			Value.RegisterPropertyChangeEvent(nameof(Value.IsVerifying), OnValueVerifyingChanged);
			Value.AddressChanged += ValueOnAddressChanged;
			Value.LocationChanged += ValueOnAddressChanged;

			// Sorting by Index sets the tab order; for example, search (index 0) comes before
			// manual entry (index 3).
			Inputs = inputs.OrderBy(x => x.Index).ToList();
		}

		public AddressFieldValueViewModel Value { get; }

		public List<AddressFieldInputViewModelBase> Inputs { get; }

		public ActionCommand OkCommand => _okCommand ?? (_okCommand = new ActionCommand(Ok, CanOk));

		public ActionCommand ClearCommand => _clearCommand ?? (_clearCommand = new ActionCommand(Clear));

		private void Clear()
		{
			Value.ClearAllFields();
			// Lets each tab reset its own state; for example, the search tab cancels a pending
			// request.
			Inputs.ForEach(x => x.ValueCleared());
			UpdateIsValid();
		}

		private bool CanOk()
		{
			// _parameter is assigned only in OnShown, so this check and Ok rely on OnShown having
			// run first.
			return !Value.IsVerifying && _parameter.CanSetValue(Value.ToValue());
		}

		private void Ok()
		{
			_parameter.SetValue(Value.ToValue());
			Close();
		}

		public override void OnShown(NavigationParameters p)
		{
			base.OnShown(p);

			_parameter = p.Get<AddressFieldDialogParameter>("AddressFieldParameters");

			Value.UpdateFromValue(_parameter.Field);
			Inputs.ForEach(x => x.InitializeValue(Value));

			// If the requested tab type is missing or matches no input, the first input by Index
			// is selected, which needs at least one input.
			Type inputType = p.Get<Type>("SelectedTab");
			var selected = Inputs.FirstOrDefault(x => x.GetType() == inputType);
			if (selected != null)
			{
				selected.IsSelected = true;
			}
			else
			{
				Inputs[0].IsSelected = true;
			}

			UpdateIsValid();
		}

		private void OnValueVerifyingChanged(object sender, PropertyChangedEventArgs e)
		{
			OkCommand.RaiseCanExecuteChanged();
		}

		private void ValueOnAddressChanged(object sender, EventArgs e)
		{
			UpdateIsValid();
		}

		private void UpdateIsValid()
		{
			// CanOk never reads the cached flag; it only limits how often the command is told to
			// re-query CanOk, which happens only when validity flips.
			var newValue = Value.HasValidAddress;
			if (!Equals(_hasValidAddress, newValue))
			{
				_hasValidAddress = newValue;
				OkCommand.RaiseCanExecuteChanged();
			}
		}

		public override void OnClosed()
		{
			base.OnClosed();

			// Handlers are detached before Destroy so the value can no longer call back into a
			// closed dialog.
			Value.RemovePropertyChangeEvent(nameof(Value.IsVerifying), OnValueVerifyingChanged);
			Value.AddressChanged -= ValueOnAddressChanged;
			Value.LocationChanged -= ValueOnAddressChanged;
			Value?.Destroy();
			Inputs.ForEach(x => x.Destroy());
		}
	}
}
