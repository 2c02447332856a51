/*
 * Adds display and validity helpers to Code.
 */
using System;

using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable
{
    public static class CodeExtensions
    {
        public const string IsActiveKey = "isActive";

        public static string GetPrimaryDisplayValue(this Code code, string propertyName)
        {
            // Returns the first non-null value, trying the named property, then Description,
            // DisplayValue, Code1 and Id. Empty strings still count as values.
            return code.GetDisplayValue(propertyName) ?? code.Description ?? code.DisplayValue ?? code.Code1 ?? code.Id;
        }

        public static string GetDisplayValue(this Code code, string propertyName)
        {
            return string.IsNullOrEmpty(propertyName) ? null : code.GetCodeProperty(propertyName);
        }

        public static bool IsValid(this Code code)
        {
            // An isActive attribute that is false or empty makes the code invalid; a missing one
            // does not.
            if (code.TryGetAttributeValue(IsActiveKey, out bool isActive) && !isActive)
            {
                return false;
            }

            var now = DateTimeOffset.Now;
            if (code.StartDateTime.HasValue && code.StartDateTime > now)
            {
                return false;
            }

            // Missing or unparsable dates don't invalidate a code. The end bound is exclusive, so
            // a code ending exactly now is invalid.
            if (code.EndDateTime.HasValue && code.EndDateTime <= now)
            {
                return false;
            }

            return true;
        }
    }
}
