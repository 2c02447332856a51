/*
 * Runs the shared text rules on a generic field whose value is a single string, by giving it to
 * the base as a one-item sequence.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.Infrastructure.System.Culture;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public class SuggestingTextValidator<TField>
: BaseTextValidator<TField>
where TField : IInternalField, ISimpleValueSource<string>
{
    public SuggestingTextValidator(
        ICultureService cultureService,
        ISharedTextFieldTypeSpec typeSpec
    )
        : base(cultureService, typeSpec) { }
    
    protected override IEnumerable<string> GetValues(TField field)
    {
        // A null value still produces a one-item sequence holding null, which the base then
        // receives.
        return [field.Value];
    }
}
