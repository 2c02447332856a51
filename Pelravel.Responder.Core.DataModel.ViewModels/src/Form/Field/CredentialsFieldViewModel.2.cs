namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    using Services.Form.Field;

    /// <summary>
    /// A view model that represents the <see cref="ITextField"/> (credentials).
    /// </summary>
    public class CredentialsFieldViewModel : TextFieldViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CredentialsFieldViewModel"/> class.
        /// </summary>
        /// <param name="textField">The C# model of this field from the config service.</param>
        /// <param name="parentViewModel">The view model containing this.</param>
        /// <param name="formViewModelContext">The form context.</param>
        public CredentialsFieldViewModel(
            ITextField textField,
            ICompositeNodeViewModel parentViewModel,
            IFormViewModelContext formViewModelContext)
            : base(textField, parentViewModel, formViewModelContext)
        {
        }
    }
}
