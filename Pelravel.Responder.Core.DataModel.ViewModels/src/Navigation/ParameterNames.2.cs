namespace Pelravel.Responder.Core.DataModel.ViewModels.Navigation
{
    /// <summary>
    /// Parameter Names
    /// </summary>
    public static class ParameterNames
    {
        /// <summary>
        /// The parameter used to send the field to the geo location landing.
        /// </summary>
        public const string Field = nameof(Field);

        /// <summary>
        /// The address field parameters to send to the landing page.
        /// </summary>
        public const string AddressFieldParameters = nameof(AddressFieldParameters);

        /// <summary>
        /// The parameter used to send the selected tab
        /// </summary>
        public const string SelectedTab = nameof(SelectedTab);

        /// <summary>
        /// The parameter used to send a callback
        /// </summary>
        public const string Callback = nameof(Callback);

        /// <summary>
        /// The parameter used to send the Form
        /// </summary>
        public const string Form = nameof(Form);

        /// <summary>
        /// The parameter used to configure validation parameters in landing pages
        /// </summary>
        public const string DisallowEmptySignature = nameof(DisallowEmptySignature);
    }
}
