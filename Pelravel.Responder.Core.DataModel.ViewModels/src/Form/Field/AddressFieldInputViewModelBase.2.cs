/*
 * Base for one input tab of the address dialog. It holds a label, an icon and an Index used for
 * ordering, plus the shared value passed in through InitializeValue. Subclasses override the hooks
 * ValueCleared, OnIsSelectedChanged and Destroy, which do nothing here.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
	public abstract class AddressFieldInputViewModelBase : ViewModelBase, IDestructible
	{
		private AddressFieldValueViewModel _value;
		private bool _isSelected;

		protected AddressFieldInputViewModelBase(string label, string icon, int index)
		{
			Label = label;
			Icon = icon;
			Index = index;
		}

		public string Label { get; }

		public string Icon { get; }

		public int Index { get; }

		public AddressFieldValueViewModel Value
		{
			get => _value;
			private set => SetProperty(ref _value, value);
		}
		
		public bool IsSelected
		{
			get => _isSelected;
			set
			{
				// The hook runs only when the selection actually changes, not when the same value
				// is assigned again.
				if (SetProperty(ref _isSelected, value))
				{
					OnIsSelectedChanged();
				}
			}
		}

		public virtual void InitializeValue(AddressFieldValueViewModel value)
		{
			Value = value;
		}

		public virtual void ValueCleared() { }

		protected virtual void OnIsSelectedChanged() { }

		public virtual void Destroy() { }
	}
}
