namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    using Data;
    using Infrastructure.Util.Extensions;
    using Services.Form.Field;

    /// <summary>
    /// Model backing a <see cref="IForm"/> BooleanField
    /// </summary>
    public class BooleanFieldViewModel : BasePrimitiveFieldViewModel<bool?, IBooleanField>
    {
        private bool _isNullable;

        /// <summary>
        /// Initializes a new instance of the <see cref="BooleanFieldViewModel"/> class.
        /// </summary>
        /// <param name="boolField">The boolean field this instance is based on.</param>
        /// <param name="parentViewModel">The parent of this node.</param>
        /// <param name="formViewModelContext">The form context of this instance.</param>
        public BooleanFieldViewModel(
            IBooleanField boolField,
            ICompositeNodeViewModel parentViewModel,
            IFormViewModelContext formViewModelContext) :
            base(boolField, parentViewModel, formViewModelContext)
        {
            TrueLabel = new DynamicLabelViewModel(formViewModelContext.UiContext, boolField.TrueLabel);
            FalseLabel = new DynamicLabelViewModel(formViewModelContext.UiContext, boolField.FalseLabel);
            _isNullable = !boolField.HasDefaultValue();
        }

        /// <summary>
        /// Gets the model for the definition of the true label.
        /// </summary>
        public DynamicLabelViewModel TrueLabel { get; }

        /// <summary>
        /// Gets the model for the definition of the false label.
        /// </summary>
        public DynamicLabelViewModel FalseLabel { get; }

        /// <summary>
        /// Gets the model for the definition of field nullability.
        /// </summary>
        public bool IsNullable
        {
            get => _isNullable;
            set => SetProperty(ref _isNullable, value);
        }

        /// <inheritdoc />
        protected override void LoadFromModel()
        {
            base.LoadFromModel();
            IsNullable = !Field.HasDefaultValue();
        }

        /// <inheritdoc />
        public override void Destroy()
        {
            base.Destroy();
            TrueLabel.Destroy();
            FalseLabel.Destroy();
        }
    }
}
