/*
 * Defines what a field shows to let a child UI submit: the button label and the command it runs.
 */
using System.Windows.Input;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form
{
    /// <summary>
    ///     An interface for fields that allow submission through a child UI.
    /// </summary>
    public interface ISubmittable
    {
        string SubmitButtonLabel { get; }
        
        ICommand SubmitCommand { get; }
    }
}
