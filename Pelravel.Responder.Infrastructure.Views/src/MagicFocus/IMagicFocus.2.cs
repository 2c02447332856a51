/*
 * Declares a one-method contract for types that act on a FormMagicFocusConfig.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Views;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pelravel.Responder.Infrastructure.Views.MagicFocus
{
    public interface IMagicFocus
    {
        /// <summary>
        /// Returns nothing, so any effect shows only through state the implementer changes.
        /// </summary>
        void MagicFocus(FormMagicFocusConfig config);
    }
}
