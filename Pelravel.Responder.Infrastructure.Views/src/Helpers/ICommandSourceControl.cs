using System;
using System.Windows;
using System.Windows.Input;

#pragma warning disable S1133
namespace Pelravel.Responder.Infrastructure.Views.Helpers
{
    /// <summary>
    /// Pulled from WPFToolkit.Extended on GitHub to allow a TriggerExtended in their.
    /// </summary>
    [Obsolete("Use System.Windows.Interactivity.ICommandSource if using implementations.")]
    public interface ICommandSourceControl : ICommandSource, IInputElement
    {
        /// <summary> Gets or sets if button is pressed. </summary>
        /// <value> True if this object is pressed, false if not. </value>
        bool IsPressed { get; set; }
    }
}
