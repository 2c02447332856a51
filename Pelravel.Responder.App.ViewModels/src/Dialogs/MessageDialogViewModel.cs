/*
 * Shows a message dialog whose icon, title, text and buttons all come from the navigation
 * parameters passed when it opens. OnShown reads four named parameters, copies the buttons into a
 * list and links each button to this dialog. OnClosed later destroys those same buttons, so
 * OnShown has to run before OnClosed.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using System.Linq;

namespace Pelravel.Responder.App.ViewModels.Dialogs
{
    public class MessageDialogViewModel : BaseDialogViewModel, IMessageDialog
    {
        private MessageDialogIcon _icon;
        private string _content;
        private List<MessageDialogButton> _buttons;

        public MessageDialogViewModel(ILogger<MessageDialogViewModel> logger)
            : base(logger)
        {
        }

        public MessageDialogIcon Icon
        {
            get => _icon;
            private set => SetProperty(ref _icon, value);
        }

        public string Content
        {
            get => _content;
            private set => SetProperty(ref _content, value);
        }

        public List<MessageDialogButton> Buttons
        {
            get => _buttons;
            private set => SetProperty(ref _buttons, value);
        }

        /// <summary>
        /// Returning false for any parameters means no navigation request ever matches an already
        /// open instance of this dialog.
        /// </summary>
        public override bool IsNavigationTarget(NavigationParameters p)
        {
            return false;
        }

        public override void OnShown(NavigationParameters p)
        {
            base.OnShown(p);
            // The parameter keys must match the names used by whatever code builds the parameters;
            // a missing or mistyped key would leave the field without the intended value.
            Icon = p.Get<MessageDialogIcon>("MessageDialogIcon");
            Title = p.Get<string>("MessageDialogTitle");
            Content = p.Get<string>("MessageDialogContent");
            // ToList copies the supplied sequence, so the dialog keeps a fixed list that OnClosed
            // can walk later.
            Buttons = p.Get<IEnumerable<MessageDialogButton>>("MessageDialogButtons").ToList();

            // Linking passes this dialog to each button, so a button can act on the dialog that
            // shows it.
            Buttons.ForEach(x => x.LinkToDialog(this));
        }

        public override void OnClosed()
        {
            base.OnClosed();
            // Destroys the same button instances that OnShown linked.
            Buttons.ForEach(x => { x.Destroy(); });
        }
    }
}
