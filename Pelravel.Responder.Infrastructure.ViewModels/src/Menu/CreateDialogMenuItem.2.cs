/*
 * Wraps another create menu item so that choosing it first closes the dialog of type TDialog and
 * then runs the wrapped item's Create. Label and index are copied once at construction, while
 * group and visibility are read from the wrapped item. The wrapped item's property change
 * notifications are forwarded until Destroy unsubscribes.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.Infrastructure.ViewModels.Menu
{
    public class CreateDialogMenuItem<TDialog> : CreateMenuItem where TDialog : IDialog
    {
        public CreateDialogMenuItem(CreateMenuItem createMenuItem, IUiContext uiContext, ILogger logger) : base(logger,
            createMenuItem.Label, createMenuItem.Index, uiContext)
        {
            CreateMenuItem = createMenuItem;
            createMenuItem.PropertyChanged += CreateMenuItemOnPropertyChanged;
        }

        public CreateMenuItem CreateMenuItem { get; }

        private CreateMenuItemGroup _group;

        /// <summary>
        /// Cached on first read, so a later change to the wrapped item's Group is not seen here.
        /// </summary>
        public override CreateMenuItemGroup Group => _group ??= CreateMenuItem.Group;

        public override bool IsVisible => CreateMenuItem.IsVisible;

        public override void Create()
        {
            // The dialog is closed before the wrapped action runs.
            UiContext.DialogService.Close<TDialog>();
            this.CreateMenuItem.Create();
        }

        private void CreateMenuItemOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.RaisePropertyChanged(e.PropertyName);
        }

        public override void Destroy()
        {
            base.Destroy();
            // Removes the subscription added in the constructor, so the wrapped item stops calling
            // into this instance.
            this.CreateMenuItem.PropertyChanged -= CreateMenuItemOnPropertyChanged;
        }
    }
}
