/*
 * Wraps a field's view model with a group label and a validation error, for display in a grouped
 * list. The optional validator runs at construction and after each value change of the field. Its
 * result becomes Error, and a changed error raises notifications for HasError and ErrorChanged.
 */
namespace Pelravel.Responder.Records.ViewModels.Forms.Entity
{
    using System;
    using Core.DataModel.Services.Form;
    using Core.DataModel.ViewModels.Form.Field;
    using Infrastructure.ViewModels.MvvmSupport;

    public class VictimFieldWrapperViewModel : ViewModelBase, IDestructible
    {
        private readonly IField _field;
        private Func<string> _validator;
        private string _error;

        public VictimFieldWrapperViewModel(string fieldGroup, IBaseFieldViewModel fieldVm, IField field, Func<string> validator = null)
        {
            _field = field;
            _validator = validator;

            Group = fieldGroup;
            FieldViewModel = fieldVm;

            _field.ValueChanged += FieldOnValueChanged;

            // Runs before anyone can subscribe to ErrorChanged, so owners must read the initial
            // Error themselves.
            Validate();
        }

        public event EventHandler ErrorChanged;

        public string Group { get; }
        public IBaseFieldViewModel FieldViewModel { get; }

        public string Error
        {
            get => _error;
            protected set
            {
                // Notifications fire only when the text actually changes. Without a validator,
                // Error stays null.
                if (SetProperty(ref _error, value))
                {
                    RaisePropertyChanged(nameof(HasError));
                    ErrorChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public bool HasError => !string.IsNullOrEmpty(_error);

        private void FieldOnValueChanged(object sender, EventArgs e)
        {
            Validate();
        }

        private void Validate()
        {
            if (_validator != null)
            {
                Error = _validator();
            }
        }

        public virtual void Destroy()
        {
            _field.ValueChanged -= FieldOnValueChanged;

            _validator = null;
            // Also destroys the wrapped field view model passed in at construction.
            FieldViewModel.Destroy();
        }
    }
}
