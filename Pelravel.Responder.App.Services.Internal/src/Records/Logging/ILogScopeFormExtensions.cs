using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;

namespace Pelravel.Responder.App.Services.Internal.Records.Logging
{
    /// <summary>
    /// Enrich logging messages with log scopes
    /// </summary>
    public static class ILogScopeFormExtensions
    {
        /// <summary>
        /// Save the form id within the provided scope
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="form"></param>
        /// <returns></returns>
        public static ILogScope Form(this ILogScope scope, IFormInternal form)
            => scope.AddProperty("formServerId", form.Id)
                .AddProperty("formClientId", form.ClientId)
                .AddProperty("formName", form.InternalFormMetaData?.FormName)
                .AddProperty("formCategory", form.FormInfo?.CcRmsName);
    }
}
