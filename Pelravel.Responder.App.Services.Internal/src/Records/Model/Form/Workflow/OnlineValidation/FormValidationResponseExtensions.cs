/*
 * Turns a server validation response into attached validations, errors first and then warnings,
 * each flagged as such; a null response yields none.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.OnlineValidation;

public static class FormValidationResponseExtensions
{
    /// <summary>
    /// The sequence is lazy, and every enumeration builds fresh instances that each subscribe to
    /// the manager, so enumerate it once and dispose what it yields.
    /// </summary>
    public static IEnumerable<OnlineAttachedValidation> CreateValidators(this FormValidationResponse response, IOnlineValidationManagerInternal onlineValidationManagerInternal)
    {
        if (response == null)
        {
            yield break;
        }

        foreach (var result in response.Errors)
        {
            yield return new OnlineAttachedValidation(result, onlineValidationManagerInternal, isError: true);
        }

        foreach (var result in response.Warnings)
        {
            yield return new OnlineAttachedValidation(result, onlineValidationManagerInternal, isError: false);
        }
    }
}
