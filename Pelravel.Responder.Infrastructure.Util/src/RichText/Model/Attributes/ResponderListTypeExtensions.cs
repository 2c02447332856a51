/*
 * Maps the two list kinds to XAML list marker style names and to HTML list tags, and reads XAML
 * back with exact, case-sensitive matching. Any unknown value in either direction becomes the
 * unordered form.
 */
namespace Pelravel.Responder.Infrastructure.Util.RichText.Model.Attributes;

/// <summary>
/// Conversions between Responder and XAML bullet (text page List value) names.
/// </summary>
public static class ResponderListTypeExtensions
{
    public static string ConvertResponderToXaml(this ResponderListType type)
    {
        return type switch
        {
            ResponderListType.Unordered => "Disc",
            ResponderListType.Ordered => "Decimal",
            _ => "Disc"
        };
    }

    public static ResponderListType ConvertXamlToResponder(string type)
    {
        // For example, "Decimal" gives Ordered, while "decimal", "Square" or "LowerLatin" give
        // Unordered.
        return type switch
        {
            "Disc" => ResponderListType.Unordered,
            "Decimal" => ResponderListType.Ordered,
            _ => ResponderListType.Unordered
        };
    }

    public static string ConvertResponderToHtmlTag(this ResponderListType type)
    {
        return type switch
        {
            ResponderListType.Unordered => "ul",
            ResponderListType.Ordered => "ol",
            _ => "ul"
        };
    }
}
