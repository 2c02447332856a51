namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    using Services.Form.Field;
    using Services.Form.Value;

    /// <summary>
    /// Base view model for all range fields.
    /// </summary>
    public abstract class BaseRangeFieldViewModel
        : BasePrimitiveTextBoundFieldViewModel<IRangeValue, IRangeField>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseRangeFieldViewModel"/> class.
        /// </summary>
        /// <param name="primitiveField">The primitive field this instance is based on.</param>
        /// <param name="parentViewModel">The parent of this node.</param>
        /// <param name="formViewModelContext">The form context containing this node.</param>
        protected BaseRangeFieldViewModel(
            IRangeField primitiveField,
            ICompositeNodeViewModel parentViewModel,
            IFormViewModelContext formViewModelContext)
            : base(
                primitiveField,
                parentViewModel,
                formViewModelContext)
        {
        }

        /// <summary>
        /// Gets the value to display as a watermark in this field's text box.
        /// </summary>
        public virtual string Watermark => null;

        /// <inheritdoc />
        protected override void OnFocusChanged()
        {
            base.OnFocusChanged();
            RefreshTextDisplay();
        }
    }
}
