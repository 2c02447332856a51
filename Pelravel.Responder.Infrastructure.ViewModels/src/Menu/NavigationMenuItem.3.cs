/*
 * Abstract base for checkable menu items that navigate; the command runs Navigate and is
 * executable only while the item is both available and enabled. Subclasses supply the index,
 * shortcut label, availability and shortcut registration. Initialize registers the shortcut and
 * Destroy unregisters it, so the two are meant to be called as a pair.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Infrastructure.ViewModels.Menu
{
    public abstract class NavigationMenuItem : MenuItemViewModel
    {
        /// <summary>
        /// Re-declared abstract, so the index 0 passed to the base constructor is not used and each
        /// subclass must supply its own.
        /// </summary>
        public override abstract int Index { get; }

        public override abstract string ShortcutLabel { get; }

        public abstract bool IsAvailable { get; }

        /// <summary>
        /// The true argument makes the item checkable; the index and shortcut label passed here are
        /// superseded by the abstract overrides.
        /// </summary>
        protected NavigationMenuItem(ILogger logger, string label, string icon) : base(logger, label, null, icon, 0, null, true)
        {
            Command = new ActionCommand(Navigate, CanNavigate);
        }

        public void Initialize()
        {
            RegisterShortcut();
        }

        public abstract void RegisterShortcut();

        public abstract void UnRegisterShortcut();

        protected virtual bool CanNavigate()
        {
            return IsAvailable && IsEnabled;
        }

        public abstract void Navigate();

        public override void Destroy()
        {
            base.Destroy();
            UnRegisterShortcut();
        }

        public abstract bool IsNavigationType(Type type);
    }
}
