/*
 * Sets a field config's mode behaviour in place, replacing any earlier one. It returns the same
 * instance as its own type, so calls can be chained.
 */
using System.Diagnostics.CodeAnalysis;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

public static class FormFactoryExtensions
{
    public static TConfig WithModeBehaviour<TConfig>(this TConfig config, IModeBehaviour modeBehaviour)
        where TConfig : FieldConfig
    {
        config.ModeBehaviour = modeBehaviour;
        return config;
    }
}
