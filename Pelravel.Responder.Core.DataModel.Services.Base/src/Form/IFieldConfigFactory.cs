/*
 * Turns field specifications into configuration objects, with one method per spec family so that
 * each returns its matching config interface.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form;

public interface IFieldConfigFactory
{
    IFieldConfig CreateConfig(IFieldSpec spec);
    ICompositeFieldConfig CreateCompositeConfig(ICompositeFieldSpec spec);
    IPrimitiveProducingFieldConfig CreatePrimitiveProducingConfig(IPrimitiveProducingFieldSpec spec);
}
