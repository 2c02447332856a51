/*
 * Turns a size and a side into a CornerRadius for XAML. The size maps to a spacing token,
 * CobaltExtensions turns the token into a number, and the side decides which corners receive it.
 * Results are cached per size and side for the life of the process.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

[MarkupExtensionReturnType(typeof(CornerRadius))]
public class CobaltCornerRadiusExtension
  : MarkupExtension
{
  public const string SmallToken = "xxxs";
  public const string MediumToken = "xxs";
  public const string LargeToken = "xs";

  /// <summary>
  /// Shared by all instances and filled on first use of each key, so a resource that changes later
  /// is not reflected.
  /// </summary>
  private static readonly Dictionary<string, CornerRadius> s_common;

  private CornerRadiusSize _size;
  private CornerRadiusSide _side;

  static CobaltCornerRadiusExtension()
  {
    s_common = new Dictionary<string, CornerRadius>();
  }

  public CobaltCornerRadiusExtension()
  {
  }

  public CobaltCornerRadiusExtension(CornerRadiusSize size)
    : this(size, CornerRadiusSide.All)
  {
  }

  public CobaltCornerRadiusExtension(CornerRadiusSize size,
                                     CornerRadiusSide side)
  {
    _size = size;
    _side = side;
  }

  [ConstructorArgument("size")]
  public CornerRadiusSize Size
  {
    get => _size;
    set => _size = value;
  }

  [ConstructorArgument("side")]
  public CornerRadiusSide Side
  {
    get => _side;
    set => _side = value;
  }

  public override object ProvideValue(IServiceProvider serviceProvider)
  {
    string lookup = CreateLookupValue();

    if (!s_common.TryGetValue(lookup, out CornerRadius common))
    {
      double sizeValue = CobaltExtensions.ConvertSpacingTokenToValue(ConvertSizeToSpacingToken(_size));
      // A corner gets the size only when the side touches it. Top fills top-left and top-right,
      // Left fills top-left and bottom-left, and All fills all four. Any other side value leaves
      // every corner at 0.
      double topLeft = _side is CornerRadiusSide.All or CornerRadiusSide.Top or CornerRadiusSide.Left ? sizeValue : 0;
      double topRight = _side is CornerRadiusSide.All or CornerRadiusSide.Top or CornerRadiusSide.Right ? sizeValue : 0;
      double bottomRight = _side is CornerRadiusSide.All or CornerRadiusSide.Right or CornerRadiusSide.Bottom ? sizeValue : 0;
      double bottomLeft = _side is CornerRadiusSide.All or CornerRadiusSide.Bottom or CornerRadiusSide.Left ? sizeValue : 0;

      common = new CornerRadius(topLeft, topRight, bottomRight, bottomLeft);

      s_common[lookup] = common;
    }

    return common;
  }

  /// <summary>
  /// An undefined size throws here, before anything is cached.
  /// </summary>
  private static string ConvertSizeToSpacingToken(CornerRadiusSize size)
  => size switch
  {
      CornerRadiusSize.Small
    => SmallToken,

      CornerRadiusSize.Medium
    => MediumToken,

      CornerRadiusSize.Large
    => LargeToken,

    _ => throw new ArgumentOutOfRangeException(nameof(size), size, null)
  };

  /// <summary>
  /// The key is the two enum names joined by an underscore, such as Medium_Top.
  /// </summary>
  private string CreateLookupValue() => $"{_size}_{_side}";
}
