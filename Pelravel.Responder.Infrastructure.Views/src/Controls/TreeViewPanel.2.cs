/*
 * Makes the protected BringIndexIntoView callable to scroll an item index into view.
 */
namespace Pelravel.Responder.Infrastructure.Views.Controls;

using System.Windows.Controls;

public class TreeViewPanel : VirtualizingStackPanel
{
    public void BringIntoView(int index)
    {
        this.BringIndexIntoView(index);
    }
}
