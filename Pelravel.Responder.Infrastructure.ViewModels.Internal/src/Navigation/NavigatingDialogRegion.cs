/*
 * Supports navigation inside a dialog and ties the region's history to its owning dialog. Going
 * back moves within the region while history remains. Once the history is used up, going back
 * closes the dialog if the dialog allows it.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Navigation;

public class NavigatingDialogRegion : RetainingRegion, INavigatingDialogRegion
{
    public NavigatingDialogRegion(IDialog parentDialog, IServiceProvider services, string name) : base(services, name)
    {
        Dialog = parentDialog;
    }

    public IDialog Dialog { get; }

    public override void GoBack()
    {
        if (CanGoBack)
        {
            base.GoBack();
        }
        else
        {
            // Once the history is used up, back acts as a close request that the dialog can refuse
            // through CanClose.
            if (Dialog.CanClose())
            {
                Dialog.CloseCommand.Execute(null);
            }
        }
    }

    public void Close()
    {
        // The region is cleared before the close command runs. This close does not ask CanClose,
        // so the dialog cannot refuse it.
        ClearRegion();
        Dialog.CloseCommand.Execute(null);
    }
}
