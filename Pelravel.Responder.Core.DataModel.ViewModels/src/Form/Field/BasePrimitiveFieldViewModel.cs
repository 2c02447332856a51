namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    using System.Runtime.CompilerServices;
    using Data;
    using Infrastructure.Util.Extensions;
    using Services.Form;
    using Services.Form.Field;

    /// <summary>
    /// Base class for primitive field view models.
    /// </summary>
    /// <typeparam name="TValue">The type associated with the primitive field.</typeparam>
    /// <typeparam name="TField">The base field type being bound to the view model.</typeparam>
    public abstract partial class BasePrimitiveFieldViewModel<TValue, TField> : BaseFieldViewModel<TField>, IPrimitiveBaseFieldViewModel
        where TField : IPrimitiveField<TValue>
    {
        private TValue _value;
        private FieldDisplayValue _fieldDisplayValue;
        private string _displayValue;
        private string _readOnlyDisplayValue;
        private bool _isUpdating;
        private bool _hasFocus;

        /// <summary>
        /// Initializes a new instance of the <see cref="BasePrimitiveFieldViewModel{TValue, TField}"/> class.
        /// </summary>
        /// <param name="primitiveField">The primitive field this instance is based on.</param>
        /// <param name="parentViewModel">The parent of this node.</param>
        /// <param name="formViewModelContext">The form context of this instance.</param>
        protected BasePrimitiveFieldViewModel(TField primitiveField, ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext)
            : base(primitiveField, parentViewModel, formViewModelContext)
        {
            LoadFromModel();
        }

        /// <summary>
        /// Gets or sets the value of the primitive field (e.g. 32 for an integer field, "Smith" for a text field).  Null if this data field is not set or is hidden.
        /// </summary>
        public TValue Value
        {
            get
            {
                return _value;
            }

            set
            {
                if (SetProperty(ref _value, value))
                {
                    CommitToModel();
                }
            }
        }

        /// <summary>
        /// Gets the value of property DisplayValue.
        /// Return the best string to display on Data Entry.
        /// </summary>
        public string DisplayValue
        {
            get
            {
                return _displayValue;
            }
        }

        /// <summary>
        /// Gets the value of property ReadOnlyDisplayValue.
        /// Return the best string to display on Read Only, which could be different than on data entry.
        /// </summary>
        public string ReadOnlyDisplayValue
        {
            get
            {
                return _readOnlyDisplayValue;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this field currently has the focus.
        /// </summary>
        public bool HasFocus
        {
            get
            {
                return _hasFocus;
            }

            set
            {
                if (SetProperty(ref _hasFocus, value))
                {
                    OnFocusChanged();
                }
            }
        }

        /// <inheritdoc/>
        public override bool IsVisibleForReadOnly
        {
            get
            {
                return IsVisible && (
                    Context.ReadOnlyFormConfig.ShowPrimitiveFieldBasedOnValidity<TField>(this)
                    || Context.ReadOnlyFormConfig.ShowPrimitiveFieldBasedOnRequiredness<TField>(this)
                    || Context.ReadOnlyFormConfig.ShowPrimitiveFieldBasedOnWorkflowBinding<TField>(this));
            }
        }

        /// <inheritdoc/>
        public override void CommitToModel()
        {
            SetModelValue(Value);
        }

        /// <inheritdoc/>
        protected override void OnFieldValueChanged()
        {
            base.OnFieldValueChanged();
            LoadFromModel();
        }

        /// <summary>
        /// Called when focus of this field has changed.
        /// </summary>
        protected virtual void OnFocusChanged()
        {
            if (HasFocus)
            {
                Context.FormMagicMode?.NotifyFieldFocusChanged(this);
            }
        }

        /// <summary>
        /// A helper method that executes the given update action to update the underlying model.
        /// </summary>
        /// <param name="updateAction">The action that will update the underlying model.</param>
        protected void RunUpdateAction(System.Action updateAction)
        {
            if (!_isUpdating)
            {
                _isUpdating = true;

                updateAction?.Invoke();

                _isUpdating = false;
            }
        }
    }
}
