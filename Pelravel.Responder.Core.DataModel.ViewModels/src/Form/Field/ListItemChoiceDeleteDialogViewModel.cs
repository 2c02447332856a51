/*
 * Runs the confirmation dialog for deleting a list entry that has associations. OnShown takes the
 * entry from the navigation parameters, lists its non-null associations and builds a Cancel and a
 * Delete button. Delete removes the entry through its model, raises SectionRemoved without a
 * next-selection ID and then closes. OnClosed destroys the buttons, so OnShown must have run
 * first.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Messages;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class ListItemChoiceDeleteDialogViewModel : BaseDialogViewModel
    {
        private ListFieldItemViewModel _field;
        private IReadOnlyCollection<IListItemAssociation> _associations;
        private List<MessageDialogButton> _buttons;

        public ListItemChoiceDeleteDialogViewModel(ILogger<ListItemChoiceDeleteDialogViewModel> logger, IUiContext uiContext)
            : base(logger, uiContext)
        {
            // The title and icon are fixed at construction; only the associations and buttons
            // depend on the entry being shown.
            Title = Resources.DataModel_DeleteItemTitle;
            Icon = MessageDialogIcon.Warning;
        }

        public MessageDialogIcon Icon { get; }

        public IReadOnlyCollection<IListItemAssociation> Associations
        {
            get => _associations;
            private set => SetProperty(ref _associations, value);
        }

        public List<MessageDialogButton> Buttons { get => _buttons; private set => SetProperty(ref _buttons, value); }

        public override void OnShown(NavigationParameters p)
        {
            base.OnShown(p);
            // The key is the name of the Field property, that is Field. A missing entry leaves
            // _field null, and Delete then only closes the dialog.
            _field = p.Get<ListFieldItemViewModel>(nameof(ListFieldItemViewModel.Field));
            Associations = _field?.Field?.Associations.ToNonNullList();

            Buttons = new List<MessageDialogButton>
            {
                MessageDialogButton.CancelButton(Resources.DataModel_Cancel, Close),
                MessageDialogButton.DefaultButton(Resources.DataModel_Delete, Delete),
            };
        }

        private void Delete()
        {
            if (_field != null)
            {
                _field.Field.Delete();
                _uiContext.RaiseSectionRemoved(_field);
            }

            Close();
        }

        public override void OnClosed()
        {
            base.OnClosed();
            Buttons.ForEach(x => x.Destroy());
        }
    }
}
