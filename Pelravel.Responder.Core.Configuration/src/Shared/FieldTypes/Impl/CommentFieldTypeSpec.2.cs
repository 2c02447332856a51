/*
 * JSON shape of a comment field type with only the common type, name and copyable flag, all
 * required; Type starts as Comment.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl
{
    public class CommentFieldTypeSpec : ICommentFieldTypeSpec
    {
        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public FieldTypeType Type { get; set; } = FieldTypeType.Comment;

        [JsonProperty("name", Required = Required.Always)]
        public string Name { get; set; }

        [JsonProperty("copyable", Required = Required.Always)]
        public bool Copyable { get; set; }
    }
}
