/*
 * Chooses a priority badge template. A single-digit priority string gets the known template, any
 * other string gets the fallback, and a non-string value gets no template.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Selectors;

public class CadPriorityDataTemplateSelector : DataTemplateSelector
{
    private HashSet<string>? _knownPriorities;
    public DataTemplate KnownPriorityTemplate { get; set; } = null!;

    public DataTemplate FallbackPriorityTemplate { get; set; } = null!; 
    
    /// <summary>
    /// The set is built once, on first access. Lookups are exact and case-sensitive, so "10" or "
    /// 1" use the fallback template.
    /// </summary>
    public HashSet<string> KnownPriorities => _knownPriorities ??= ["0", "1", "2", "3", "4", "5", "6", "7", "8", "9"];
    
    public override DataTemplate? SelectTemplate(object value, DependencyObject container)
    {
        if (value is string priority)
        {
            if (!KnownPriorities.Contains(priority))
            {
                return FallbackPriorityTemplate;    
            }
            
            return KnownPriorityTemplate;
        }

        return null;
    }
}
