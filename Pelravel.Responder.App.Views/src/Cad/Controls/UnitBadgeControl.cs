/*
 * Shows a unit badge whose call sign, status, abbreviation, highlight text and text style are
 * dependency properties for a template to bind. Its automation peer reports the call sign as both
 * the element's name and a read-only Value. A CallSign change raises a Value property-changed
 * event, so assistive tools notice updates. The other properties change without notifying
 * automation.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using PatternInterface = System.Windows.Automation.Peers.PatternInterface;
using ValuePatternIdentifiers = System.Windows.Automation.ValuePatternIdentifiers;

namespace Pelravel.Responder.App.Views.Cad.Controls;

public class UnitBadgeControl : Control
{
    public static readonly DependencyProperty IsPrimaryUnitProperty =  DependencyProperty.Register(nameof(IsPrimaryUnit), typeof(bool), typeof(UnitBadgeControl), new PropertyMetadata(false));

    /// <summary>
    /// Only this property has a change callback, which feeds the automation event below.
    /// </summary>
    public static readonly DependencyProperty CallSignProperty = DependencyProperty.Register(nameof(CallSign), typeof(string), typeof(UnitBadgeControl),  new PropertyMetadata(null, OnCallSignChanged));

    public static readonly DependencyProperty StatusProperty = DependencyProperty.Register(nameof(Status), typeof(StatusCategoryCode), typeof(UnitBadgeControl), new PropertyMetadata(StatusCategoryCode.None));
    
    public static readonly DependencyProperty StatusAbbreviationProperty = DependencyProperty.Register(nameof(StatusAbbreviation), typeof(string), typeof(UnitBadgeControl), new PropertyMetadata(null));

    public static readonly DependencyProperty HighlightTextProperty = DependencyProperty.Register(nameof(HighlightText), typeof(string), typeof(UnitBadgeControl), new PropertyMetadata(null));

    public static readonly DependencyProperty TextStyleProperty = DependencyProperty.Register(nameof(TextStyle), typeof(Style), typeof(UnitBadgeControl), new PropertyMetadata(null));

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

    public Style TextStyle { 
        get => (Style)GetValue(TextStyleProperty); 
        set => SetValue(TextStyleProperty, value); 
    }
    
    static UnitBadgeControl()
    {
        // Points default style lookup at this type, so its look comes from a style keyed by
        // UnitBadgeControl.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(UnitBadgeControl), 
            new FrameworkPropertyMetadata(typeof(UnitBadgeControl)));
    }

    private static void OnCallSignChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is UnitBadgeControl control)
        {
            control.RaiseValueChange((string)e.OldValue, (string)e.NewValue);
        }
    }

    private void RaiseValueChange(string oldValue, string newValue)
    {
        // Skips the work entirely when no automation client listens for property changes.
        if (AutomationPeer.ListenerExists(AutomationEvents.PropertyChanged))
        {
            // FromElement returns a peer only once one has been created, so no event is raised
            // before a client has looked at the control.
            if (UIElementAutomationPeer.FromElement(this) is UnitBadgeControlAutomationPeer peer)
            {
                peer.RaisePropertyChangedEvent(
                    ValuePatternIdentifiers.ValueProperty,
                    oldValue,
                    newValue);
            }
        }
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new UnitBadgeControlAutomationPeer(this);
    }
}

/// <summary>
/// Exposes the badge to UI Automation as a custom control whose name and value are the call sign.
/// </summary>
public class UnitBadgeControlAutomationPeer : FrameworkElementAutomationPeer, IValueProvider
{
    private readonly UnitBadgeControl _owner;

    public UnitBadgeControlAutomationPeer(UnitBadgeControl owner) : base(owner)
    {
        _owner = owner;
    }

    protected override string GetClassNameCore()
    {
        return nameof(UnitBadgeControl);
    }
    protected override string GetNameCore()
    {
        // A null call sign falls back to the class name, so the element is never reported without
        // a name.
        return _owner.CallSign ?? nameof(UnitBadgeControl);
    }
    protected override AutomationControlType GetAutomationControlTypeCore()
    {
        return AutomationControlType.Custom; 
    }
    /// <summary>
    /// Answers requests for the Value pattern with this peer itself, which implements
    /// IValueProvider.
    /// </summary>
    public override object GetPattern(PatternInterface patternInterface)
    {
        if (patternInterface == PatternInterface.Value)
        {
            return this;
        }
        return base.GetPattern(patternInterface);
    }
    
    #region IValueProvider Implementation
    
    public void SetValue(string value) {} // mandatory but not have purpose in our case
    
    /// <summary>
    /// Reported as read-only, so clients should not write the value, and SetValue ignores any value
    /// it gets.
    /// </summary>
    public bool IsReadOnly => true;

    /// <summary>
    /// Returns the same property whose old and new values RaiseValueChange sends.
    /// </summary>
    public string Value => _owner.CallSign;
    
    #endregion
}
