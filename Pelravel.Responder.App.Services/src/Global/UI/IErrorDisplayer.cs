/*
 * Shows an exception to the user. The method has the shape of an event handler (sender plus
 * DisplayExceptionEventArgs), so it can be subscribed to an event with that signature.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Error;

namespace Pelravel.Responder.App.Services.Global.UI
{
    public interface IErrorDisplayer
    {
        /// <summary>
        /// Displays an error resulting from an exception.
        /// </summary>
        /// <param name="sender">The originator of the error condition</param>
        /// <param name="args">Arguments with information about the error</param>
        void DisplayException(object sender, DisplayExceptionEventArgs args);
    }
}
