/*
 * Wraps one tag code for display in the tag picker. The constructor copies the id, display text,
 * category id, category label and validity from the code once, so later changes to the code are
 * not reflected. ContainsText supports text filtering against the display text and the category
 * label.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Records.ViewModels.Notes.Tags;

public class TagViewModel : ViewModelBase, IFilterable
{
    public TagViewModel(Code code)
    {
        Code = code;
        Id = code.TagId();
        DisplayValue = code.ToDisplayString();
        CategoryId = code.TagCategoryId();
        Category = code.TagCategoryLabel();
        // Read by the edit dialog's view filter to hide invalid tags.
        IsValid = code.IsValid();
    }

    public Code Code { get; }

    public string Id { get; }

    public string DisplayValue { get; }

    public string CategoryId { get; }

    public string Category { get; }

    public bool IsValid { get; }

    public override string ToString()
    {
        // Lets list controls that fall back to ToString show the display text.
        return DisplayValue;
    }

    public bool ContainsText(string filterText)
    {
        // A null or empty filter matches every tag; otherwise the text is checked against the
        // display value and then the category label.
        return string.IsNullOrEmpty(filterText) ||
            DisplayValue.ContainsFilterText(filterText) ||
            Category.ContainsFilterText(filterText);
    }
}
