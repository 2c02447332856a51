/*
 * Wraps a form field view model with a group name and an optional validator, and recomputes an
 * error message whenever the underlying field's value changes. Listeners read Error or HasError,
 * or subscribe to ErrorChanged. The constructor subscribes to the field and validates once, and
 * Destroy unsubscribes and destroys the wrapped field view model.
 */
using Microsoft.Extensions.Logging;
using System;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Entity
{
    public class VictimFieldWrapperViewModel : BaseViewModel, IDestructible
    {
        private readonly IField _field;

        /// <summary>
        /// Returns the error text for the current value, where null or empty means valid; when no
        /// validator is given, Error stays null.
        /// </summary>
        private Func<string> _validator;

        private string _error;

        public event EventHandler ErrorChanged;
        public string Group { get; }

        public IBaseFieldViewModel FieldViewModel { get; }

        public string Error
        {
            get { return _error; }

            protected set
            {
                // SetProperty returns true only when the value differs, so moving from "" to
                // "Required" raises HasError and ErrorChanged, but setting "Required" twice raises
                // neither.
                if (SetProperty(ref _error, value))
                {
                    RaisePropertyChanged(nameof(HasError));
                    ErrorChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Null and empty both count as no error.
        /// </summary>
        public bool HasError => !string.IsNullOrEmpty(_error);

        public VictimFieldWrapperViewModel(string fieldGroup,
            IBaseFieldViewModel fieldVm, IField field,
            Func<string> validator = null)
        {
            _field = field;
            _validator = validator;
            Group = fieldGroup;
            FieldViewModel = fieldVm;

            _field.ValueChanged += FieldOnValueChanged;

            // Runs once here so Error reflects the field's initial value before any change
            // arrives.
            Validate();
        }

        private void FieldOnValueChanged(object sender, EventArgs e)
        {
            Validate();
        }

        private void Validate()
        {
            if (_validator != null)
                Error = _validator();
        }

        /// <summary>
        /// Overrides should call this base so the field subscription is removed.
        /// </summary>
        public virtual void Destroy()
        {
            _field.ValueChanged -= FieldOnValueChanged;
            _validator = null;
            FieldViewModel.Destroy();
        }
    }
}
