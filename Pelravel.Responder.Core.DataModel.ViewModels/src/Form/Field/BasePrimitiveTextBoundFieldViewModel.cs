namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    using Services.Form.Field;

    /// <summary>
    /// Base class for primitive field view models whose value is bound through text.
    /// </summary>
    /// <typeparam name="TValue">The type associated with the primitive field.</typeparam>
    /// <typeparam name="TField">The base field type being bound to the view model.</typeparam>
    public abstract partial class BasePrimitiveTextBoundFieldViewModel<TValue, TField> : BasePrimitiveFieldViewModel<TValue, TField>
        where TField : IPrimitiveField<TValue>
    {
        private string _text;

        /// <summary>
        /// Initializes a new instance of the <see cref="BasePrimitiveTextBoundFieldViewModel{TValue,TField}"/> class.
        /// </summary>
        /// <param name="primitiveField">The primitive field this instance is based on.</param>
        /// <param name="parentViewModel">The parent of this node.</param>
        /// <param name="formViewModelContext">The form context of this instance.</param>
        protected BasePrimitiveTextBoundFieldViewModel(TField primitiveField, ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext)
            : base(primitiveField, parentViewModel, formViewModelContext)
        {
            RefreshTextDisplay();
        }

        /// <summary>
        /// Gets or sets the text based on the field.
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }

            set
            {
                if (SetProperty(ref _text, value))
                {
                    OnTextChanged();
                }
            }
        }

        private void OnTextChanged()
        {
            RunUpdateAction(() => SetModelValue(Text));
        }

        /// <inheritdoc />
        protected override void LoadFromModel()
        {
            base.LoadFromModel();

            RunUpdateAction(() =>
            {
                var newText = GetTextToDisplay();

                if (_text != newText)
                {
                    _text = newText;
                    RaisePropertyChanged(() => Text);
                }
            });
        }

        /// <summary>
        /// Refreshes the display based on the value in the text property.
        /// </summary>
        protected void RefreshTextDisplay()
        {
            _text = GetTextToDisplay();
            RaisePropertyChanged(() => Text);
        }
    }
}
