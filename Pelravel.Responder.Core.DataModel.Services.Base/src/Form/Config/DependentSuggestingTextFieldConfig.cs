/*
 * Fixes DependentPrimitiveFieldConfig's type arguments for a dependent suggesting-text field: its
 * spec, a simple binding and a suggesting-text code binding.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Infrastructure.LocationServices;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config
{
    public class DependentSuggestingTextFieldConfig
        : DependentPrimitiveFieldConfig<IDependentSuggestingTextFieldTypeSpec, ISimplePrimitiveBinding,
            ISuggestingTextCodeFieldTypeBinding>,
            Contract.Config.IDependentSuggestingTextFieldConfig
    {
        /// <summary>
        /// The constructor is empty, so all setup comes from the base class.
        /// </summary>
        public DependentSuggestingTextFieldConfig()
        {

        }
    }
}
