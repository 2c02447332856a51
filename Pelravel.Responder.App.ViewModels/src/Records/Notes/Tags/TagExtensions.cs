/*
 * Extension helpers that link the tag code table to tag view models and to the Tag model stored on
 * notes. Each code carries a tag id, a category id and a category label as named attributes.
 * TagViewModel reads these once, ToTag copies the two ids back into a Tag, and the match helpers
 * compare a Tag with a view model or a code by both ids.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Tags
{
    public static class TagExtensions
    {
        public const string CodeTableId = "responder._tags_";
        public const string TagIdAttribute = "tagId";
        public const string TagCategoryIdAttribute = "tagCategoryId";
        public const string TagCategoryLabelAttribute = "tagCategoryLabel";

        #region Tag CodeTable Related Methods

        public static CodeTable GetTagsCodeTable(this ICodeTableService codeTableService)
        {
            return codeTableService.GetCodeTable(CodeTableId);
        }

        public static List<TagViewModel> ToTagViewModels(this CodeTable codeTable)
        {
            // A missing table or code list yields an empty list rather than null.
            if (codeTable?.Codes == null)
            {
                return new List<TagViewModel>();
            }

            return codeTable.Codes.Select(x => x.ToTagViewModel()).ToList();
        }

        public static TagViewModel ToTagViewModel(this Code code)
        {
            if (code == null)
            {
                return null;
            }

            return new TagViewModel(code);
        }

        /// <summary>
        /// Only the two ids are copied; display text and category label stay in the code table and
        /// are looked up again when the tag is shown.
        /// </summary>
        public static Services.Records.Model.Note.Tags.Tag ToTag(this TagViewModel tagVm)
        {
            var tag = new Services.Records.Model.Note.Tags.Tag
            {
                TagId = tagVm.Id,
                TagCategoryId = tagVm.CategoryId
            };

            return tag;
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

        public static bool IsViewModelMatch(this Services.Records.Model.Note.Tags.Tag tag, TagViewModel tagVm)
        {
            return IsMatch(tag, tagVm.Id, tagVm.CategoryId);
        }

        public static bool IsCodeMatch(this Services.Records.Model.Note.Tags.Tag tag, Code code)
        {
            return IsMatch(tag, code.TagId(), code.TagCategoryId());
        }

        /// <summary>
        /// Both ids must be equal. Static Equals compares strings by value and treats two nulls as
        /// equal, so a tag with a null category id matches only a candidate whose category id is
        /// also null.
        /// </summary>
        public static bool IsMatch(
            this Services.Records.Model.Note.Tags.Tag tag,
            string id,
            string categoryId)
        {
            return Equals(tag.TagId, id) && Equals(tag.TagCategoryId, categoryId);
        }

        /// <summary>
        /// A missing table or code list finds no code.
        /// </summary>
        public static Code FindTagCode(this CodeTable codeTable, Services.Records.Model.Note.Tags.Tag tag)
        {
            return codeTable?.Codes?.FirstOrDefault(tag.IsCodeMatch);
        }

        public static string ToDisplayString(this Code code)
        {
            // Null gives an empty string, which the summary treats as not displayable.
            if (code == null)
            {
                return string.Empty;
            }

            return code.DisplayString();
        }

        #endregion
    }
}
