/*
 * Exposes the protected BringIndexIntoView so outside code can scroll an item index into view.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class TreeViewPanel : VirtualizingStackPanel
{
    public void BringIntoView(int index)
    {
        BringIndexIntoView(index);
    }
}
