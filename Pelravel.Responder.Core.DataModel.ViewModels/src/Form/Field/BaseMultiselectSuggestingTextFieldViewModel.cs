namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using Configuration.Models.Shared.CodeTable;
    using DataModel.Services.Form.Validators;
    using Infrastructure.Util.Extensions;
    using Services.Form.Field;

    /// <summary>
    /// The abstract base class for <see cref="PelravelMultiselectSuggestingTextFieldViewModel"/> and <see cref="NtdMultiselectSuggestingTextFieldViewModel"/>.
    /// </summary>
    /// <typeparam name="TField">The type of field this view model is for.</typeparam>
    public abstract partial class BaseMultiselectSuggestingTextFieldViewModel<TField> : MultiselectTextFieldViewModel
        where TField : IMultiselectSuggestingTextField
    {
        private readonly TField _primitiveField;
        private ObservableCollection<string> _codes;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseMultiselectSuggestingTextFieldViewModel{TField}"/> class.
        /// </summary>
        /// <param name="primitiveField">The C# model of this field from the config service.</param>
        /// <param name="parentViewModel">The view model containing this.</param>
        /// <param name="formViewModelContext">The form context.</param>
        protected BaseMultiselectSuggestingTextFieldViewModel(
            TField primitiveField,
            ICompositeNodeViewModel parentViewModel,
            IFormViewModelContext formViewModelContext)
            : base(primitiveField, parentViewModel, formViewModelContext)
        {
            _primitiveField = primitiveField;
            GenerateCodes();
        }

        /// <summary>
        /// Gets the codes for this field.
        /// </summary>
        public ObservableCollection<string> Codes
        {
            get
            {
                return _codes;
            }

            private set
            {
                SetProperty(ref _codes, value);
            }
        }

        /// <summary>
        /// Generates the codes for this suggesting text field.
        /// </summary>
        protected void GenerateCodes()
        {
            var codes = GetCodes(_primitiveField);

            this.Codes = codes.ToNonNull()
                              .Select(code => code.GetDisplayValue(_primitiveField.Select))
                              .Where(displayValue => !string.IsNullOrEmpty(displayValue))
                              .ToObservableCollection();
        }
    }
}
