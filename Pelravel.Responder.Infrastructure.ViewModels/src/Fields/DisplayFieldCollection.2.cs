/*
 * Groups display fields under an optional title, which the first constructor leaves null. Fields
 * holds a copied list of the given sequence. VisibleFields keeps fields whose Value is not null,
 * empty or whitespace and is recomputed on each read, whereas HasVisibleFields is fixed in the
 * constructor and does not follow later Value changes.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Fields;

public class DisplayFieldCollection : ViewModelBase
{
    public DisplayFieldCollection(IEnumerable<DisplayFieldViewModel> fields, bool wrap) : this(default, fields, wrap)
    {
    }

    public DisplayFieldCollection(string title, IEnumerable<DisplayFieldViewModel> fields, bool wrap)
    {
        Title = title;
        Fields = fields.ToList();
        HasVisibleFields = VisibleFields.Any();
        Wrap = wrap;
    }

    public string Title { get; }

    public List<DisplayFieldViewModel> Fields { get; }

    public List<DisplayFieldViewModel> VisibleFields => Fields.Where(x => !string.IsNullOrWhiteSpace(x.Value)).ToList();
    public bool HasVisibleFields { get; }
    public bool Wrap { get; }
}
