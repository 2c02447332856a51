/*
 * Wraps one tag code for the tag picker, reading its id, display text, category and validity once
 * at construction so the list can sort, group and filter on plain properties.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Tags
{
    public class TagViewModel : BaseViewModel, IFilterable
    {
        public TagViewModel(Code code)
        {
            Code = code;
            Id = code.TagId();
            DisplayValue = code.ToDisplayString();
            CategoryId = code.TagCategoryId();
            Category = code.TagCategoryLabel();
            IsValid = code.IsValid();
        }
        public override string ToString() => DisplayValue;

        public Code Code { get; }
        public string Id { get; }
        public string DisplayValue { get; }
        public string CategoryId { get; }
        public string Category { get; }
        public bool IsValid { get; }

        /// <summary>
        /// An empty filter matches every tag; otherwise a tag matches when FilterUtil finds the
        /// text in either its display value or its category label.
        /// </summary>
        public bool ContainsText(string filterText)
        {
            return string.IsNullOrEmpty(filterText)
                   || FilterUtil.ContainsFilterText(DisplayValue, filterText)
                   || FilterUtil.ContainsFilterText(Category, filterText);
        }
    }
}
