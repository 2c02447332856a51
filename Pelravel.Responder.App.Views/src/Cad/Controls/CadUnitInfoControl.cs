/*
 * Declares bindable properties that describe one unit for display, from its map icon to its status
 * and last update. It sets the default style key to its own type so a theme style supplies the
 * visuals. The class has no behaviour, and every value reaches the screen only through that
 * style's bindings. All registrations use plain PropertyMetadata, so no change here triggers
 * measure or arrange by itself.
 */
using System.Windows;
using System.Windows.Controls;
namespace Pelravel.Responder.App.Views.Cad.Controls;

using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;

/// <summary>
/// Custom control for displaying unit information.
/// </summary>
public class CadUnitInfoControl : Control
{
    #region Dependency Properties

    /// <summary>
    /// Null by default, so the template receives no icon until one is set.
    /// </summary>
    public static readonly DependencyProperty IconDefinitionProperty = DependencyProperty.Register(
        nameof(IconDefinition),
        typeof(IMapIconDefinition),
        typeof(CadUnitInfoControl),
        new PropertyMetadata(null));

    /// <summary>
    /// Gets or sets the icon definition to display.
    /// </summary>
    public IMapIconDefinition IconDefinition
    {
        get => (IMapIconDefinition)GetValue(IconDefinitionProperty);
        set => SetValue(IconDefinitionProperty, value);
    }

    /// <summary>
    /// The default size is 0d, not NaN. Any value is accepted because no validation callback is
    /// registered.
    /// </summary>
    public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register(
        nameof(IconSize),
        typeof(double),
        typeof(CadUnitInfoControl),
        new PropertyMetadata(0d));

    /// <summary>
    /// Gets or sets the size of the icon.
    /// </summary>
    public double IconSize
    {
        get => (double)GetValue(IconSizeProperty);
        set => SetValue(IconSizeProperty, value);
    }

    /// <summary>
    /// Null by default, like the other text properties here, so the non-nullable string getter can
    /// still return null.
    /// </summary>
    public static readonly DependencyProperty AgencyCodeProperty = DependencyProperty.Register(
        nameof(AgencyCode),
        typeof(string),
        typeof(CadUnitInfoControl),
        new PropertyMetadata(null));

    /// <summary>
    /// Gets or sets the agency code.
    /// </summary>
    public string AgencyCode
    {
        get => (string)GetValue(AgencyCodeProperty);
        set => SetValue(AgencyCodeProperty, value);
    }

    public static readonly DependencyProperty IsInUserAgencyOrUnknownProperty = DependencyProperty.Register(
        nameof(IsInUserAgencyOrUnknown),
        typeof(bool),
        typeof(CadUnitInfoControl),
        new PropertyMetadata(false));

    /// <summary>
    /// Gets or sets a value indicating whether the unit is in the user's agency or unknown.
    /// </summary>
    public bool IsInUserAgencyOrUnknown
    {
        get => (bool)GetValue(IsInUserAgencyOrUnknownProperty);
        set => SetValue(IsInUserAgencyOrUnknownProperty, value);
    }

    public static readonly DependencyProperty StatusCommentProperty = DependencyProperty.Register(
        nameof(StatusComment),
        typeof(string),
        typeof(CadUnitInfoControl),
        new PropertyMetadata(null));

    /// <summary>
    /// Gets or sets the status comment.
    /// </summary>
    public string StatusComment
    {
        get => (string)GetValue(StatusCommentProperty);
        set => SetValue(StatusCommentProperty, value);
    }

    /// <summary>
    /// Stored as a nullable DateTimeOffset so that null, which is also the default, can mean no
    /// known update.
    /// </summary>
    public static readonly DependencyProperty LastUpdatedTimeProperty = DependencyProperty.Register(
        nameof(LastUpdatedTime),
        typeof(DateTimeOffset?),
        typeof(CadUnitInfoControl),
        new PropertyMetadata(null));

    /// <summary>
    /// Gets or sets the last updated time.
    /// </summary>
    public DateTimeOffset? LastUpdatedTime
    {
        get => (DateTimeOffset?)GetValue(LastUpdatedTimeProperty);
        set => SetValue(LastUpdatedTimeProperty, value);
    }

    /// <summary>
    /// Takes a Style instance rather than a resource key, so callers pass the style object itself.
    /// The default is null.
    /// </summary>
    public static readonly DependencyProperty UnitBadgeStyleProperty = DependencyProperty.Register(
        nameof(UnitBadgeStyle),
        typeof(Style),
        typeof(CadUnitInfoControl),
        new PropertyMetadata(null));

    /// <summary>
    /// Gets or sets the style for the unit badge.
    /// </summary>
    public Style UnitBadgeStyle
    {
        get => (Style)GetValue(UnitBadgeStyleProperty);
        set => SetValue(UnitBadgeStyleProperty, value);
    }

    /// <summary>
    /// Null by default. The property only stores the text and does no matching itself.
    /// </summary>
    public static readonly DependencyProperty HighlightTextProperty = DependencyProperty.Register(
        nameof(HighlightText),
        typeof(string),
        typeof(CadUnitInfoControl),
        new PropertyMetadata(null));

    /// <summary>
    /// Gets or sets the text to highlight.
    /// </summary>
    public string HighlightText
    {
        get => (string)GetValue(HighlightTextProperty);
        set => SetValue(HighlightTextProperty, value);
    }

    /// <summary>
    /// Like IsInUserAgencyOrUnknown, this defaults to false until it is bound.
    /// </summary>
    public static readonly DependencyProperty IsPrimaryUnitProperty = DependencyProperty.Register(
        nameof(IsPrimaryUnit),
        typeof(bool),
        typeof(CadUnitInfoControl),
        new PropertyMetadata(false));

    /// <summary>
    /// Gets or sets a value indicating whether the unit is the primary unit.
    /// </summary>
    public bool IsPrimaryUnit
    {
        get => (bool)GetValue(IsPrimaryUnitProperty);
        set => SetValue(IsPrimaryUnitProperty, value);
    }

    public static readonly DependencyProperty CallSignProperty = DependencyProperty.Register(
        nameof(CallSign),
        typeof(string),
        typeof(CadUnitInfoControl),
        new PropertyMetadata(null));

    /// <summary>
    /// Gets or sets the call sign.
    /// </summary>
    public string CallSign
    {
        get => (string)GetValue(CallSignProperty);
        set => SetValue(CallSignProperty, value);
    }

    /// <summary>
    /// Defaults to StatusCategoryCode.None, so an unbound card reports that status.
    /// </summary>
    public static readonly DependencyProperty StatusProperty = DependencyProperty.Register(
        nameof(Status),
        typeof(StatusCategoryCode),
        typeof(CadUnitInfoControl),
        new PropertyMetadata(StatusCategoryCode.None));

    /// <summary>
    /// Gets or sets the status.
    /// </summary>
    public StatusCategoryCode Status
    {
        get => (StatusCategoryCode)GetValue(StatusProperty);
        set => SetValue(StatusProperty, value);
    }

    /// <summary>
    /// Stored separately from Status, so the abbreviation and the status code are independent
    /// values that the caller must keep consistent.
    /// </summary>
    public static readonly DependencyProperty StatusAbbreviationProperty = DependencyProperty.Register(
        nameof(StatusAbbreviation),
        typeof(string),
        typeof(CadUnitInfoControl),
        new PropertyMetadata(null));

    /// <summary>
    /// Gets or sets the status abbreviation.
    /// </summary>
    public string StatusAbbreviation
    {
        get => (string)GetValue(StatusAbbreviationProperty);
        set => SetValue(StatusAbbreviationProperty, value);
    }

    #endregion

    /// <summary>
    /// Overriding DefaultStyleKey makes WPF look up a style keyed by CadUnitInfoControl. Without a
    /// matching style the control gets no template and renders nothing.
    /// </summary>
    static CadUnitInfoControl()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(CadUnitInfoControl),
            new FrameworkPropertyMetadata(typeof(CadUnitInfoControl)));
    }
}
