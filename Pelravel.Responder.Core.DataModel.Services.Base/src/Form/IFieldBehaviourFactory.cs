/*
 * Builds the behaviours and validators that fields use, from field specs taken from configuration.
 * Mode behaviours have non-nullable return types, while calculation, validation and the list
 * at-least-one-item behaviour may come back null. Custom validators are returned as lists of the
 * same type that CreateFieldValidationBehaviour takes. The parameterless
 * CreateListAtLeastOneItemBehaviour is declared non-nullable, unlike its overload that takes a
 * list field spec.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form;

public interface IFieldBehaviourFactory
{
    IModeBehaviour CreateModeBehaviour(IFieldSpec fieldSpec);
    IModeBehaviour CreateListItemModeBehaviour(IListFieldSpec listFieldSpec);
    ICalculationBehaviour? CreateCalculationBehaviour(IFieldSpec fieldSpec, IFieldTypeSpec? typeSpec = null);
    IValidationBehaviour? CreateFieldValidationBehaviour(
        List<IValidator> customValidators,
        IFieldTypeSpec? fieldType = null);
    List<IValidator> CreateCustomListItemValidators(IListFieldSpec fieldSpec);
    List<IValidator> CreateCustomFieldValidators(IFieldSpec fieldSpec, IFieldTypeSpec? typeSpec = null);
    IBehaviour<IInternalListField>? CreateListAtLeastOneItemBehaviour(IListFieldSpec fieldSpec);
    IBehaviour<IInternalListField> CreateListAtLeastOneItemBehaviour();
}
