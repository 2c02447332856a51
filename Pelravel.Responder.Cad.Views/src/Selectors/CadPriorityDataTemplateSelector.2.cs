/*
 * Chooses a template for a priority string: single digits 0 through 9 get KnownPriorityTemplate,
 * and any other string gets FallbackPriorityTemplate.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views.Selectors;

public class CadPriorityDataTemplateSelector : DataTemplateSelector
{
    private HashSet<string> _knownPriorities;

    public DataTemplate KnownPriorityTemplate { get; set; }
    public DataTemplate FallbackPriorityTemplate { get; set; }

    /// <summary>
    /// The set is built on first access and then cached in the backing field.
    /// </summary>
    public HashSet<string> KnownPriorities => _knownPriorities ??= new HashSet<string>
    {
        "0",
        "1",
        "2",
        "3",
        "4",
        "5",
        "6",
        "7",
        "8",
        "9"
    };

    public override DataTemplate SelectTemplate(object? value, DependencyObject container)
    {
        // Non-string values, null included, return null. For example, "3" maps to
        // KnownPriorityTemplate and "10" maps to the fallback.
        return value is string priority
            ? KnownPriorities.Contains(priority) == false
                ? FallbackPriorityTemplate
                : KnownPriorityTemplate
            : null;
    }
}
