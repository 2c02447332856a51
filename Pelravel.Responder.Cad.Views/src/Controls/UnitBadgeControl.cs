/*
 * A templated badge for one unit. Its call sign, status, status abbreviation, highlight text, text
 * style, agency code and its primary-unit and agency flags are dependency properties for its
 * default style. The call sign is also the badge's UI Automation value: a change to CallSign
 * raises a Value property-changed event through the control's automation peer, so assistive tools
 * hear about the new call sign.
 */
namespace Pelravel.Responder.Cad.Views.Controls;

using Pelravel.Responder.Cad.ViewModels.Codes;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

public class UnitBadgeControl : Control
{
    public static readonly DependencyProperty IsPrimaryUnitProperty = DependencyProperty.Register(
        nameof(IsPrimaryUnit),
        typeof(bool),
        typeof(UnitBadgeControl),
        new PropertyMetadata(false));

    /// <summary>
    /// The change callback passes the old and new call signs on to automation clients; no other
    /// property has a callback.
    /// </summary>
    public static readonly DependencyProperty CallSignProperty = DependencyProperty.Register(
        nameof(CallSign),
        typeof(string),
        typeof(UnitBadgeControl),
        new PropertyMetadata(null, OnCallSignChanged));

    /// <summary>
    /// Status is StatusCategoryCode.Unknown until it is set or bound.
    /// </summary>
    public static readonly DependencyProperty StatusProperty = DependencyProperty.Register(
        nameof(Status),
        typeof(StatusCategoryCode),
        typeof(UnitBadgeControl),
        new PropertyMetadata(StatusCategoryCode.Unknown));

    public static readonly DependencyProperty StatusAbbreviationProperty = DependencyProperty.Register(
        nameof(StatusAbbreviation),
        typeof(string),
        typeof(UnitBadgeControl),
        new PropertyMetadata(null));

    public static readonly DependencyProperty HighlightTextProperty = DependencyProperty.Register(
        nameof(HighlightText),
        typeof(string),
        typeof(UnitBadgeControl),
        new PropertyMetadata(null));

    public static readonly DependencyProperty TextStyleProperty = DependencyProperty.Register(
        nameof(TextStyle),
        typeof(Style),
        typeof(UnitBadgeControl),
        new PropertyMetadata(null));

    /// <summary>
    /// The object cast selects the default-value overload of PropertyMetadata. A bare null, as on
    /// the other string properties, binds to the change-callback overload instead, which also
    /// leaves these reference-typed defaults null.
    /// </summary>
    public static readonly DependencyProperty AgencyCodeProperty = DependencyProperty.Register(
        nameof(AgencyCode),
        typeof(string),
        typeof(UnitBadgeControl),
        new PropertyMetadata((object)null));

    public static readonly DependencyProperty IsInUserAgencyOrUnknownProperty = DependencyProperty.Register(
        nameof(IsInUserAgencyOrUnknown),
        typeof(bool),
        typeof(UnitBadgeControl),
        new PropertyMetadata(false));

    /// <summary>
    /// Overriding the default style key makes the theme style keyed by this type supply the
    /// template.
    /// </summary>
    static UnitBadgeControl()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(UnitBadgeControl), new FrameworkPropertyMetadata(typeof(UnitBadgeControl)));
    }

    public bool IsPrimaryUnit
    {
        get => (bool)GetValue(IsPrimaryUnitProperty);
        set => SetValue(IsPrimaryUnitProperty, value);
    }

    public string CallSign
    {
        get => (string)GetValue(CallSignProperty);
        set => SetValue(CallSignProperty, value);
    }

    public StatusCategoryCode Status
    {
        get => (StatusCategoryCode)GetValue(StatusProperty);
        set => SetValue(StatusProperty, value);
    }

    public string StatusAbbreviation
    {
        get => (string)GetValue(StatusAbbreviationProperty);
        set => SetValue(StatusAbbreviationProperty, value);
    }

    public string HighlightText
    {
        get => (string)GetValue(HighlightTextProperty);
        set => SetValue(HighlightTextProperty, value);
    }

    public Style TextStyle
    {
        get => (Style)GetValue(TextStyleProperty);
        set => SetValue(TextStyleProperty, value);
    }

    public string AgencyCode
    {
        get => (string)GetValue(AgencyCodeProperty);
        set => SetValue(AgencyCodeProperty, value);
    }

    public bool IsInUserAgencyOrUnknown
    {
        get => (bool)GetValue(IsInUserAgencyOrUnknownProperty);
        set => SetValue(IsInUserAgencyOrUnknownProperty, value);
    }

    /// <summary>
    /// Runs on every CallSign change, including changes from or to null; the values arrive as
    /// object and are cast back to string.
    /// </summary>
    private static void OnCallSignChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is UnitBadgeControl badge)
        {
            badge.RaiseValueChange((string)e.OldValue, (string)e.NewValue);
        }
    }

    private void RaiseValueChange(string oldValue, string newValue)
    {
        // Skipped when no automation client listens for property changes, so ordinary updates do
        // no automation work.
        if (AutomationPeer.ListenerExists(AutomationEvents.PropertyChanged))
        {
            // FromElement returns only a peer that already exists and never creates one, so
            // nothing is raised until a client has asked for this element's peer.
            if (UIElementAutomationPeer.FromElement(this) is UnitBadgeControlAutomationPeer peer)
            {
                peer.RaisePropertyChangedEvent(ValuePatternIdentifiers.ValueProperty, oldValue, newValue);
            }
        }
    }

    /// <summary>
    /// Supplying the custom peer gives the control its Value pattern and its call-sign name.
    /// </summary>
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new UnitBadgeControlAutomationPeer(this);
    }
}
