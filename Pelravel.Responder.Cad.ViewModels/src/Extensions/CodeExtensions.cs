/*
 * Null-tolerant display helpers for codes, plus a check on whether a code's id matches the unit's
 * agency key.
 */
using Pelravel.Responder.Cad.Services.Extensions;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using System;

namespace Pelravel.Responder.Cad.ViewModels.Extensions
{
    public static class CodeExtensions
    {
        public static string ToDisplayString(this Code code)
        {
            if (code == null)
            {
                return String.Empty;
            }

            return code.DisplayString();
        }

        public static string GetAreaDisplayString(this Code code, bool inCoverage = false)
        {
            // A null code gives only the suffix when inCoverage is true, and an empty string
            // otherwise.
            return code.ToDisplayString() + (inCoverage ? " " + Resources.Cad_MonitorFilterCoverage : string.Empty);
        }

        public static bool IsInUserAgencyOrUnknown(this Code code, ICadIdentityService identityService)
        {
            // A null code or an empty id counts as a match, so unknown codes are treated as the
            // user's agency.
            return code == null || string.IsNullOrEmpty(code.Id) || code.Id == identityService.GetUnitAgencyKey();
        }
    }
}
