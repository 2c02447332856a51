/*
 * Declares a headered content control that carries a callout type and an optional footer action,
 * given as a command and a label. All three are dependency properties without change callbacks.
 * The footer button is declared as a template part, and the control supplies its own automation
 * peer.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    /// <summary>
    /// Represents a callout control that can highlight information in a distinctive way.
    /// </summary>
    [TemplatePart(Name = "FooterButton", Type = typeof(Button))]
    public class Callout : HeaderedContentControl
    {
        #region Constant Fields

        /// <summary>
        /// Identifies the <see cref="Type"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TypeProperty = DependencyProperty.Register(nameof(Type), typeof(CalloutType), typeof(Callout),
            new PropertyMetadata(CalloutType.Information));

        /// <summary>
        /// Identifies the <see cref="FooterButtonCommand"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty FooterButtonCommandProperty = DependencyProperty.Register(nameof(FooterButtonCommand), typeof(ICommand), typeof(Callout),
            new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="FooterButtonLabel"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty FooterButtonLabelProperty = DependencyProperty.Register(nameof(FooterButtonLabel), typeof(string), typeof(Callout),
            new PropertyMetadata(null));

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the type of the callout control.
        /// This is a dependency property.
        /// </summary>
        [Category("Appearance")]
        [Description("CalloutDescription")]
        public CalloutType Type
        {
            // When unset, the type is CalloutType.Information.
            get => (CalloutType) GetValue(TypeProperty);
            set => SetValue(TypeProperty, value);
        }

        /// <summary>
        /// Gets or sets the footer button command.
        /// This is a dependency property.
        /// </summary>
        [Category("Common")]
        [Description("FooterButtonCommandDescription")]
        public ICommand FooterButtonCommand
        {
            // Null by default. The command and the label are independent properties, so either can
            // be set without the other.
            get => (ICommand) GetValue(FooterButtonCommandProperty);
            set => SetValue(FooterButtonCommandProperty, value);
        }

        /// <summary>
        /// Gets or sets the footer button label.
        /// This is a dependency property.
        /// </summary>
        [Category("Common")]
        [Description("FooterButtonLabelDescription")]
        public string? FooterButtonLabel
        {
            // The label defaults to null.
            get => (string) GetValue(FooterButtonLabelProperty);
            set => SetValue(FooterButtonLabelProperty, value);
        }

        #endregion

        /// <summary>
        /// Supplies a CalloutAutomationPeer for this control in place of the peer
        /// HeaderedContentControl would create.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer() => new CalloutAutomationPeer(this);
    }
}
