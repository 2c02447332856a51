/*
 * Exposes CadIncidentNumberControl to UI Automation as a read-only text element. Its name and its
 * Value pattern both report the control's combined Value string, and the control raises Value
 * changes through this peer.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;

namespace Pelravel.Responder.Cad.Views.Controls
{
    public class CadIncidentNumberControlAutomationPeer : FrameworkElementAutomationPeer, IValueProvider
    {
        private readonly CadIncidentNumberControl _owner;

        public CadIncidentNumberControlAutomationPeer(CadIncidentNumberControl owner) : base(owner)
        {
            _owner = owner;
        }

        /// <inheritdoc />
        protected override string GetClassNameCore()
        {
            return nameof(CadIncidentNumberControl);
        }

        /// <inheritdoc />
        protected override string GetNameCore()
        {
            // When Value is null, the class name is used instead, so a control with no text still
            // has a name.
            return _owner.Value ?? nameof(CadIncidentNumberControl);
        }

        /// <inheritdoc />
        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Text;
        }

        /// <inheritdoc />
        public override object? GetPattern(PatternInterface patternInterface)
        {
            // The peer serves only the Value pattern itself; every other pattern request goes to
            // the base peer.
            return patternInterface == PatternInterface.Value
                ? this
                : base.GetPattern(patternInterface);
        }

        /// <inheritdoc />
        public void SetValue(string value)
        {
            // Left blank since LeftText and RightText are set from the bindings
        }
        /// <summary>
        /// Tells automation clients not to set the value, because the text comes only from LeftText
        /// and RightText.
        /// </summary>
        public bool IsReadOnly => true;

        /// <summary>
        /// Reads the owner's current Value on each request, so it follows every text change.
        /// </summary>
        public string Value => _owner.Value!;
    }
}
