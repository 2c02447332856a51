/*
 * Contract for content shown in a tab's detail area. Both callbacks have empty default bodies, so
 * implementers override only the ones they need.
 */
namespace Pelravel.Responder.Cad.ViewModels.Monitor
{
    public interface ITabDetail
    {
        /// <summary>
        /// Called when the tab should show the detail item.
        /// </summary>
        void OnDetailsOpened()
        {
        }
        
        /// <summary>
        /// Called when the detail item is closed or the tab is navigated away from.
        /// </summary>
        void OnDetailsClosed()
        {
        }
    }
}
