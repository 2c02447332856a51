/*
 * A titled group of display fields. The visible subset and whether it is empty are worked out
 * once, at construction.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Infrastructure.ViewModels.Fields;

public class DisplayFieldCollection : BaseViewModel
{
    /// <summary>
    /// Leaves Title null.
    /// </summary>
    public DisplayFieldCollection(IEnumerable<DisplayFieldViewModel> fields, bool wrap) : this(null, fields, wrap)
    {
    }

    public DisplayFieldCollection(string title, IEnumerable<DisplayFieldViewModel> fields, bool wrap = false)
    {
        Title = title;
        Fields = fields.ToList();
        // A snapshot. If a field's Value later changes its IsVisible, neither VisibleFields nor
        // HasVisibleFields is updated.
        VisibleFields = Fields.Where(x => x.IsVisible).ToList();
        HasVisibleFields = VisibleFields.Count > 0;
        Wrap = wrap;
    }

    public string Title { get; }
    public List<DisplayFieldViewModel> Fields { get; }
    public List<DisplayFieldViewModel> VisibleFields { get; }
    public bool HasVisibleFields { get; }
    public bool Wrap { get; }
}
