/*
 * Fluent helpers for field configs: each changes the config it is given and returns that same
 * instance, so calls chain onto a factory result. Also defines a pair of a choice restriction and
 * a RestrictBy string.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;

public static class FormFactoryExtensions
{
    /// <summary>
    /// Appends to CustomValidators, so validators added by earlier calls stay in force.
    /// </summary>
    public static T WithValidation<T>(this T config, IValidator validator) where T : IFieldConfig
    {
        config.CustomValidators.Add(validator);
        return config;
    }

    public static T WithModeBehaviour<T>(this T config, IModeBehaviour modeBehaviour) where T : FieldConfig
    {
        config.ModeBehaviour = modeBehaviour;
        return config;
    }

    public static T WithCalculationBehaviour<T>(this T config, ICalculationBehaviour calculationBehaviour)
        where T : IPrimitiveProducingFieldConfig
    {
        config.CalculatedValueBehaviour = calculationBehaviour;
        return config;
    }
}

public class ChoiceRestrictionParam
{
    public required Core.Configuration.Models.Shared.FieldTypes.Restrictions.ChoiceRestriction? Restriction { get; init; }

    public required string? RestrictBy { get; init; }
}
