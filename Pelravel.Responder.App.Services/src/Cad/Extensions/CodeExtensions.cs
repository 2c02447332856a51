/*
 * Reads flags and agency data from code table entries by attribute key, and decides whether a code
 * may be used as an area. The four required-field checks feed HasRequiredFields, and agency
 * lookups feed MatchesAgency and IsValidAreaCode. Clear-status detection goes through the coded
 * value source rather than the code itself.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using System.Linq;

namespace Pelravel.Responder.App.Services.Cad.Extensions
{
    public static class CodeExtensions
    {
        public const string ClearCategoryCode = "Clear";
        public const string IsAvailableKey = "isAvailable";
        public const string IsCommentRequiredKey = "isCommentRequired";
        public const string IsLocationRequiredKey = "isLocationRequired";
        public const string IsOdometerRequiredKey = "isRequireOdometer";
        public const string IsDestinationRequiredKey = "requireDestination";
        public const string AgencyKey = "agencyKey";
        public const string AgencyTypeKey = "agencyTypeKey";
        public const string AgencyAttributeKey = "@agencyKey";
        public const string AgencyTypeAttributeKey = "@agencyTypeKey";
        public const string AgencyAlias = "agencyAlias";
        public const string OrderKey = "order";
        public const string OrderAttributeKey = "@order";

        public static bool IsAvailable(this Code code)
        {
            return code.GetAttributeValue<bool>(IsAvailableKey);
        }

        /// <summary>
        /// A null code yields false, since null never equals the constant. The comparison is
        /// case-sensitive, so other casings are not treated as clear.
        /// </summary>
        public static bool IsClearCategoryCode(this Code? categoryCode)
        {
            return categoryCode?.Code1 == ClearCategoryCode;
        }

        /// <summary>
        /// True when any of the four required-field attributes is set. Evaluation stops at the
        /// first true check.
        /// </summary>
        public static bool HasRequiredFields(this Code code)
        {
            return code.IsCommentRequired()
                   || code.IsLocationRequired()
                   || code.IsDestinationRequired()
                   || code.IsOdometerRequired();
        }

        public static bool IsCommentRequired(this Code code)
        {
            return code.GetAttributeValue<bool>(IsCommentRequiredKey);
        }

        public static bool IsLocationRequired(this Code code)
        {
            return code.GetAttributeValue<bool>(IsLocationRequiredKey);
        }

        public static bool IsOdometerRequired(this Code code)
        {
            return code.GetAttributeValue<bool>(IsOdometerRequiredKey);
        }

        public static bool IsDestinationRequired(this Code code)
        {
            return code.GetAttributeValue<bool>(IsDestinationRequiredKey);
        }

        /// <summary>
        /// Asks the coded value source to categorise the status by the code's id, then reports its
        /// clear flag.
        /// </summary>
        public static bool IsClearStatusCode(this Code code, Services.ICadCodedValueSource codedValueSource)
        {
            return codedValueSource.GetCategorizedUnitStatus(code.Id).IsClearCode;
        }

        /// <summary>
        /// Returns an empty string when the code has no agency key, so callers never see null.
        /// </summary>
        public static string GetAgencyKey(this Code code)
        {
            return code.GetAttributeValue(AgencyKey) ?? string.Empty;
        }

        /// <summary>
        /// A code with no agency key matches every agency. Otherwise the two keys must be equal,
        /// compared ordinally and case-sensitively.
        /// </summary>
        public static bool MatchesAgency(this Code code, string agencyKey)
        {
            var codeKey = code.GetAttributeValue(AgencyKey);

            return codeKey == null || codeKey == agencyKey;
        }

        public static string GetAgencyTypeKey(this Code code)
        {
            return code.GetAttributeValue(AgencyTypeKey) ?? string.Empty;
        }

        public static string? GetAgencyAlias(this Code code)
        {
            return code.GetAttributeValue(AgencyAlias);
        }

        /// <summary>
        /// Invalid codes are rejected first. With no active plans, the code's agency key must be
        /// among the allowed agencies, and a code without a key is looked up as the empty string.
        /// With plans present, only jurisdictions count: the code's id must equal some
        /// jurisdiction's area key, whatever its agency.
        /// </summary>
        public static bool IsValidAreaCode(this Code code, ICadPermissions permissions, ActivePlans activePlans)
        {
            if (!code.IsValid())
            {
                return false;
            }

            if (activePlans == null || activePlans.Plans == null)
            {
                return permissions.AllowedAgencies.ContainsKey(code.GetAgencyKey());
            }

            return activePlans.Plans.Any(
                x => x.Jurisdictions.Any(
                    y => y.AreaKey == code.Id));
        }
    }
}
