/*
 * Base factory for master-entity forms. It adds static builders that bind a field to an entity
 * path, and a builder for the run-search switch whose visibility depends on the search feature.
 * Everything else comes from BaseFormFactory through the shared form context and field context.
 */
using Pelravel.Responder.App.Services.Cad.Properties;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Restrictions;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;

public class BaseMasterEntityFormFactory(ICadFormContextInternal formContext, Core.DataModel.Services.Base.Form.Field.Context.IFieldContext fieldContext)
    : BaseFormFactory(formContext, fieldContext)
{
    /// <summary>
    /// The three binding builders store the path as given; the range builder sets only
    /// ExactOrMinPath.
    /// </summary>
    protected static SimplePrimitiveBinding CreateEntitySimpleBinding(string value) => new()
    {
        FieldPath = value
    };

    protected static ChoicePrimitiveBinding CreateEntityChoiceBinding(string value) => new()
    {
        FieldPath = value
    };

    protected static RangePrimitiveBinding CreateEntityRangeBinding(string value) => new()
    {
        ExactOrMinPath = value
    };

    protected IBooleanFieldConfig CreateRunSearchConfig(RunSearchMode mode = RunSearchMode.New)
    {
        // Forces Hide when search is off, so a caller asking for New still gets a hidden field.
        // Otherwise New gives the CAD_RunSearch label and Editable mode, and any other value that
        // is not Hide gives the after-edit label, also with Editable mode.
        mode = _formContext.FeatureService.IsSearchEnabled() ? mode : RunSearchMode.Hide;

        return new BooleanFieldConfig()
        {
            Name = Resources.CAD_RunSearch,
            StaticLabel = mode == RunSearchMode.New ? Resources.CAD_RunSearch : Resources.CAD_RunSearchAfterEdit,
            FieldType = new BooleanFieldTypeSpec
            {
                Default = false,
                TrueLabel = Resources.CAD_Yes,
                FalseLabel = Resources.CAD_No
            },
            StaticMode = mode == RunSearchMode.Hide ? FormMode.Hidden : FormMode.Optional
        };
    }
}
