/*
 * Ranks where a form action is shown: primary, secondary or overflow.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow;

namespace Pelravel.Responder.App.Services.Records.Model.FormAction
{
    public enum FormActionDisplayType
    {
        Primary,
        Secondary,
        Overflow
    }
}
