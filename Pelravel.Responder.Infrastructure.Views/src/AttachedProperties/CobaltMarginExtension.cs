/*
 * Builds a Thickness for XAML from four spacing values, each a number or a token resolved by
 * CobaltExtensions. Results are cached in a static dictionary keyed by the four values as written.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

[MarkupExtensionReturnType(typeof(Thickness))]
public class CobaltMarginExtension
  : MarkupExtension
{
  /// <summary>
  /// Entries are never removed and each key is resolved once per process, so later resource changes
  /// do not reach cached margins.
  /// </summary>
  private static readonly Dictionary<string, Thickness> s_margins;

  private string _left;
  private string _top;
  private string _right;
  private string _bottom;

  private const string ZeroValue = "0";
  private const string SeparatorValue = ",";

  static CobaltMarginExtension()
  {
    s_margins = new Dictionary<string, Thickness>();
  }

  public CobaltMarginExtension()
  {
  }

  /// <summary>
  /// XAML positional syntax passes its four arguments as left, top, right and bottom, in that
  /// order.
  /// </summary>
  public CobaltMarginExtension(string left,
                               string top,
                               string right,
                               string bottom)
  {
    _left = left;
    _top = top;
    _right = right;
    _bottom = bottom;
  }

  [ConstructorArgument("left")]
  public string Left
  {
    get => _left;
    set => _left = value;
  }

  [ConstructorArgument("top")]
  public string Top
  {
    get => _top;
    set => _top = value;
  }

  [ConstructorArgument("right")]
  public string Right
  {
    get => _right;
    set => _right = value;
  }

  [ConstructorArgument("bottom")]
  public string Bottom
  {
    get => _bottom;
    set => _bottom = value;
  }

  public override object ProvideValue(IServiceProvider serviceProvider)
  {
    string value = CreateLookupValue();

    // Only a cache miss resolves the four values; a hit returns the stored Thickness.
    if (!s_margins.ContainsKey(value))
    {
      double left = CobaltExtensions.ConvertSpacingTokenToValue(_left);
      double top = CobaltExtensions.ConvertSpacingTokenToValue(_top);
      double right = CobaltExtensions.ConvertSpacingTokenToValue(_right);
      double bottom = CobaltExtensions.ConvertSpacingTokenToValue(_bottom);

      Thickness margin = new Thickness(left,
                                       top,
                                       right,
                                       bottom);

      s_margins[value] = margin;
    }

    return s_margins[value];
  }

  /// <summary>
  /// Blank values are keyed as 0, matching the 0 they resolve to. So (null, xs, null, null) and (0,
  /// xs, 0, 0) share the key 0,xs,0,0. Values spelled differently get separate entries even when
  /// they resolve to the same number.
  /// </summary>
  private string CreateLookupValue()
    => $"{ValueToLookupString(_left)}{SeparatorValue}{ValueToLookupString(_top)}{SeparatorValue}{ValueToLookupString(_right)}{SeparatorValue}{ValueToLookupString(_bottom)}";

  private static string ValueToLookupString(string value)
    => string.IsNullOrWhiteSpace(value) ? ZeroValue : value;
}
