/*
 * Extension methods and constants that connect the tag code table to tag view models and note tag
 * models. Code entries carry the tag id, category id and category label as named attributes, which
 * the accessors here read. Matching between a note tag and a code or view model needs both the id
 * and the category id to be equal.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services;

namespace Pelravel.Responder.Records.ViewModels.Notes.Tags;

public static class TagExtensions
{
    /// <summary>
    /// Identifier passed to the code table service to fetch the tag table.
    /// </summary>
    public const string CodeTableId = "responder._tags_";

    public const string TagIdAttribute = "tagId";
    public const string TagCategoryIdAttribute = "tagCategoryId";
    public const string TagCategoryLabelAttribute = "tagCategoryLabel";

    public static CodeTable GetTagsCodeTable(this ICodeTableService codeTableService)
    {
        return codeTableService.GetCodeTable(CodeTableId);
    }

    public static List<TagViewModel> ToTagViewModels(this CodeTable codeTable)
    {
        // A null table or a table without codes gives an empty list, never null.
        if (codeTable?.Codes is null)
        {
            return new List<TagViewModel>();
        }

        // A null code in the table becomes a null entry, because ToTagViewModel returns null for
        // it.
        return codeTable.Codes.Select(x => x.ToTagViewModel()).ToList();
    }

    public static TagViewModel ToTagViewModel(this Code code)
    {
        return code is null ? null : new TagViewModel(code);
    }

    public static Services.Model.Note.Tags.Tag ToTag(this TagViewModel tagVm)
    {
        // Only the id and category id go into the note model. Display text and category label stay
        // with the code table.
        return new Services.Model.Note.Tags.Tag
        {
            TagId = tagVm.Id,
            TagCategoryId = tagVm.CategoryId
        };
    }

    public static string TagId(this Code code)
    {
        return code.GetAttributeValue(TagIdAttribute);
    }

    public static string TagCategoryId(this Code code)
    {
        return code.GetAttributeValue(TagCategoryIdAttribute);
    }

    public static string TagCategoryLabel(this Code code)
    {
        return code.GetAttributeValue(TagCategoryLabelAttribute);
    }

    public static bool IsViewModelMatch(this Services.Model.Note.Tags.Tag tag, TagViewModel tagVm)
    {
        return tag.IsMatch(tagVm.Id, tagVm.CategoryId);
    }

    public static bool IsCodeMatch(this Services.Model.Note.Tags.Tag tag, Code code)
    {
        return tag.IsMatch(code.TagId(), code.TagCategoryId());
    }

    public static bool IsMatch(this Services.Model.Note.Tags.Tag tag, string id, string categoryId)
    {
        // Uses static object.Equals, so two nulls match and strings compare ordinally and
        // case-sensitively. A tag with id "a" and no category matches only a code with id "a" and
        // no category id.
        return Equals(tag.TagId, id) && Equals(tag.TagCategoryId, categoryId);
    }

    public static string ToDisplayString(this Code code)
    {
        // A null code gives an empty string rather than null, so callers can test the result with
        // IsNullOrWhiteSpace.
        return code is null ? string.Empty : code.DisplayString();
    }
}
