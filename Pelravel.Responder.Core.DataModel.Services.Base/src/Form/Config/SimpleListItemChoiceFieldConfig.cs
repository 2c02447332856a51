/*
 * Configures a single-choice list-item field by fixing the spec type of ListItemChoiceFieldConfig
 * and supplying its default.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config
{
    public class SimpleListItemChoiceFieldConfig : 
        ListItemChoiceFieldConfig<ISimpleListItemChoiceFieldTypeSpec>,
            Contract.Config.ISimpleListItemChoiceFieldConfig
    {
        /// <summary>
        /// The default spec is a fresh instance with no properties set.
        /// </summary>
        protected override ISimpleListItemChoiceFieldTypeSpec CreateDefaultFieldType()
            => new SimpleListItemChoiceFieldTypeSpec();
    }
}
