/*
 * Builds the fields of the state link sign-in form from the form's children. It places a fixed
 * description field first and an error field last. The dialog calls HideError and ShowError to
 * toggle that error field.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput
{
    public class StateLinkAuthenticationFormViewModel
        : BaseSimpleFormViewModel<IStateLinkAuthenticationForm>
    {
        private readonly StateLinkErrorFieldViewModel _errorField;

        public StateLinkAuthenticationFormViewModel(
            ILogger<StateLinkAuthenticationFormViewModel> logger,
            IFormViewModelContext formViewModelContext)
            : base(logger, formViewModelContext)
        {
            // The error field is created once, here, so that the same instance appears in the
            // field list and is toggled by HideError and ShowError.
            _errorField = new StateLinkErrorFieldViewModel(this, formViewModelContext);
        }

        protected override ObservableCollection<IBaseFieldViewModel> GenerateFields(
            IStateLinkAuthenticationForm form)
        {
            var list = base.GenerateFields(form);

            var descriptionField = new StateLinkDescriptionFieldViewModel(this, Context);
            // Inserting at index 0 puts the description above the sign-in fields from the spec,
            // and the error is appended below them.
            list.Insert(0, descriptionField);
            list.Add(_errorField);

            // Both extra fields are initialised only after they are placed in the list.
            descriptionField.Init();
            _errorField.Init();

            return list;
        }

        protected override IEnumerable<IField> GetFormFields(IStateLinkAuthenticationForm form)
        {
            return ((Core.DataModel.Services.Form.Node.IRootNode<IField>)form).Children;
        }

        public void HideError()
        {
            _errorField?.Hide();
        }

        public void ShowError()
        {
            _errorField?.Show();
        }
    }
}
