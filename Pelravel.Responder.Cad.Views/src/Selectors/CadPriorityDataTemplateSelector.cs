/*
 * Chooses between a known-priority template and a fallback template for an incident priority
 * string.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views.Selectors;

/// <summary>
/// This template selector checks if a value is contained in the KnownPriorities collection and returns the corresponding DataTemplate.
/// If the value is not found, it returns the FallbackPriorityTemplate.
/// </summary>
public class CadPriorityDataTemplateSelector : DataTemplateSelector
{
    public DataTemplate? KnownPriorityTemplate {get; set;}
    public DataTemplate? FallbackPriorityTemplate {get; set;}
    private HashSet<string>? _knownPriorities;

    /// <summary>
    /// Created on first read with the single digits "0" to "9". The set is public and mutable, so
    /// entries added later also count as known.
    /// </summary>
    public HashSet<string> KnownPriorities => 
        _knownPriorities ??= new (){"0", "1", "2", "3", "4", "5", "6", "7", "8", "9"};
    
    public override DataTemplate? SelectTemplate(object value, DependencyObject container)
    {
        if (value is string priority)
        {
            // Matching is exact and case-sensitive, so "3" is known but "10" and " 3" are not.
            return KnownPriorities.Contains(priority) ? KnownPriorityTemplate : FallbackPriorityTemplate;
        }
        // A non-string value, such as null or an int 3, gets neither template.
        return null;
    }
}
