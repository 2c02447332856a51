/*
 * Confirmation dialog for deleting a list item. OnShown reads the item from the "Field" navigation
 * parameter, lists its associations and builds a Cancel button and a default Delete button. Delete
 * removes the item through its field, tells the UI context that the section was removed, then
 * closes the dialog; OnClosed destroys the buttons.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Messages;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class ListFieldItemDeleteDialogViewModel : BaseDialogViewModel
    {
        private readonly IUiContext _uiContext;
        private ListFieldItemViewModel? _field;
        private IReadOnlyCollection<IListItemAssociation>? _associations;
        private List<MessageDialogButton>? _buttons;

        public ListFieldItemDeleteDialogViewModel(
            ILogger<ListFieldItemDeleteDialogViewModel> logger,
            IUiContext uiContext) : base(logger)
        {
            _uiContext = uiContext;
            base.Title = Resources.DataModel_DeleteListItemTitle;
            // Icon has no setter, so the warning icon chosen here is fixed for the dialog's
            // lifetime.
            Icon = MessageDialogIcon.Warning;
        }

        public MessageDialogIcon Icon { get; }

        public IReadOnlyCollection<IListItemAssociation>? Associations
        {
            get => _associations;
            private set => SetProperty(ref _associations, value);
        }

        public List<MessageDialogButton>? Buttons
        {
            get => _buttons;
            private set => SetProperty(ref _buttons, value);
        }

        public override void OnShown(NavigationParameters p)
        {
            base.OnShown(p);
            _field = p.Get<ListFieldItemViewModel>("Field");
            // Null when no "Field" parameter was given or the item has no field.
            Associations = _field?.Field?.Associations.ToNonNullList();
            Buttons = new List<MessageDialogButton>
            {
                MessageDialogButton.CancelButton(
                    Resources.DataModel_Cancel,
                    Close
                ),
                MessageDialogButton.DefaultButton(
                    Resources.DataModel_Delete,
                    Delete
                )
            };
        }

        private void Delete()
        {
            if (_field != null)
            {
                // The item is deleted before the UI context is told its section is gone; with no
                // item the dialog just closes.
                _field.Field.Delete();
                _uiContext.RaiseSectionRemoved(_field);
            }
            Close();
        }

        public override void OnClosed()
        {
            base.OnClosed();
            // Relies on OnShown having built Buttons, since Buttons is only assigned there.
            Buttons.ForEach(x => x.Destroy());
        }
    }
}
