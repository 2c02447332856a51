/*
 * Pairs a print item's name with its type, and maps each type to the format string it supports.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency;

public class PrintItem
{
  public PrintItem(string name, PrintItemType type)
  {
    Name = name;
    Type = type;
  }

  public string Name { get; }

  public PrintItemType Type { get; }
}

public static class PrintItemTypeExtensions
{
  /// <summary>
  /// Template gives "1.0.0", Resource gives null, and any other value throws.
  /// </summary>
  public static string? ToSupportedFormat(this PrintItemType itemType) => itemType switch
  {
    PrintItemType.Template => "1.0.0",
    PrintItemType.Resource => null,
    _ => throw new ArgumentOutOfRangeException(nameof(itemType), itemType, null)
  };
}
