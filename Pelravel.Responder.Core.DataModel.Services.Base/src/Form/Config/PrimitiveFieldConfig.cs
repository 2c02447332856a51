/*
 * Base for primitive field configs that adds a calculated-value behaviour, a workflow binding and
 * a lazily built field type to the bound FieldConfig. Reading FieldType while unset calls the
 * subclass's CreateDefaultFieldType and caches the result, and Dispose releases the base config
 * before the calculated-value behaviour.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config
{
    public abstract class PrimitiveFieldConfig<TFieldType, TBinding>
        : FieldConfig<TBinding>, IPrimitiveFieldConfig<TFieldType, TBinding>
        where TFieldType : IFieldTypeSpec
        where TBinding : IBinding
    {
        protected PrimitiveFieldConfig()
        {

        }

        public ICalculationBehaviour CalculatedValueBehaviour { get; set; }

        private TFieldType _fieldType;
        protected abstract TFieldType CreateDefaultFieldType();
        public TFieldType FieldType
        {
            get
            {
                // Setting FieldType to null makes the next read build a fresh default.
                if (_fieldType == null)
                    _fieldType = CreateDefaultFieldType();
                return _fieldType;
            }
            set => _fieldType = value;
        }

        public WorkflowBinding WorkflowBinding { get; set; }

        public override void Dispose()
        {
            base.Dispose();
            // The behaviour is optional, so a config without one disposes cleanly.
            CalculatedValueBehaviour?.Dispose();
        }
    }
}
