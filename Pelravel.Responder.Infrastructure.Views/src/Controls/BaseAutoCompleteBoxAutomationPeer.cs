/*
 * Exposes the box to UI Automation as an editable field whose Value pattern reads and writes Text.
 * Focus checks and focus requests are routed to the inner text entry.
 */
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public abstract class BaseAutoCompleteBoxAutomationPeer : FrameworkElementAutomationPeer, IValueProvider
    {
        private readonly BaseAutoCompleteBox? _baseAutoCompleteBox;

        protected BaseAutoCompleteBoxAutomationPeer(BaseAutoCompleteBox owner)
            : base(owner)
        {
            _baseAutoCompleteBox = owner;
        }

        #region Overrides

        protected override string GetClassNameCore() => Owner.GetType().Name;

        public override object? GetPattern(PatternInterface patternInterface) => patternInterface switch
        {
            PatternInterface.Value => this,
            _ => base.GetPattern(patternInterface)
        };

        protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Edit;

        /// <summary>
        /// Focus counts if either the control or its text entry holds it, since typing happens in
        /// the entry.
        /// </summary>
        protected override bool HasKeyboardFocusCore() => _baseAutoCompleteBox!.IsFocused || _baseAutoCompleteBox.TextEntry.IsFocused;

        protected override void SetFocusCore() => _baseAutoCompleteBox!.TextEntry.Focus();

        #endregion

        #region IValueProvider Members

        public bool IsReadOnly => _baseAutoCompleteBox!.IsReadOnly;

        /// <summary>
        /// A null Text reads as an empty string.
        /// </summary>
        public string Value => _baseAutoCompleteBox!.Text ?? string.Empty;

        /// <summary>
        /// Ignores the request when the box is disabled, read-only or the value is null. Otherwise
        /// the new Text reaches the entry through its binding and raises a value-changed event.
        /// </summary>
        public void SetValue(string? value)
        {
            if (_baseAutoCompleteBox!.IsEnabled && !_baseAutoCompleteBox.IsReadOnly && value is not null)
            {
                _baseAutoCompleteBox.Text = value;
            }
        }

        #endregion
    }
}
