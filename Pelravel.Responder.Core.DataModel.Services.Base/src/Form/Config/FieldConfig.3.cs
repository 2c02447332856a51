/*
 * Adds a data binding and an entity binding to the base field config, both of the IBinding type
 * given by TBinding.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config
{
    public class FieldConfig<TBinding> : FieldConfig, Contract.Config.IFieldConfig<TBinding>
        where TBinding : IBinding
    {
        public TBinding DataBinding { get; set; }
        public TBinding EntityBinding { get; set; }
    }
}
