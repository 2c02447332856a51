/*
 * Reads flags and keys from a code table Code through its attribute lookup, so callers can ask
 * whether a status code is available, which entry fields it demands, and which agency it belongs
 * to. The key constants are the attribute names passed to GetAttributeValue. Whether a code means
 * "clear" is settled two ways: by comparing a category code's Code1 with "Clear", or by asking an
 * ICadCodedValueSource about the code's Id.
 */
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;


namespace Pelravel.Responder.Cad.Services.Extensions;


public static class CodeExtensions
{
  public const string ClearCategoryCode = "Clear";

  public const string IsAvailableKey          = "isAvailable";
  public const string IsCommentRequiredKey    = "isCommentRequired";
  public const string IsLocationRequiredKey   = "isLocationRequired";
  public const string IsOdometerRequiredKey   = "isRequireOdometer";
  public const string IsDestinationRequiredKey = "requireDestination";

  public const string AgencyKey          = "agencyKey";
  public const string AgencyTypeKey      = "agencyTypeKey";
  public const string AgencyAttributeKey = "@agencyKey";
  public const string AgencyTypeAttributeKey = "@agencyTypeKey";
  public const string AgencyAlias        = "agencyAlias";

  public const string OrderKey          = "order";
  public const string OrderAttributeKey = "@order";


  public static bool IsAvailable(this Code code) => code.GetAttributeValue<bool>(IsAvailableKey);


  /// <summary>
  /// A null category code gives null == "Clear", which is false. The string comparison is ordinal
  /// and case-sensitive, so "clear" does not match.
  /// </summary>
  public static bool IsClearCategoryCode(this Code? categoryCode) => categoryCode?.Code1 == ClearCategoryCode;


  /// <summary>
  /// True when any one of the four required-field flags is set. The checks short-circuit left to
  /// right, so a code that requires a comment never has its other flags read.
  /// </summary>
  public static bool HasRequiredFields(this Code code) =>
    code.IsCommentRequired()
      || code.IsLocationRequired()
      || code.IsDestinationRequired()
      || code.IsOdometerRequired();


  public static bool IsCommentRequired(this Code code) => code.GetAttributeValue<bool>(IsCommentRequiredKey);


  public static bool IsLocationRequired(this Code code) => code.GetAttributeValue<bool>(IsLocationRequiredKey);


  public static bool IsOdometerRequired(this Code code) => code.GetAttributeValue<bool>(IsOdometerRequiredKey);


  public static bool IsDestinationRequired(this Code code) => code.GetAttributeValue<bool>(IsDestinationRequiredKey);


  /// <summary>
  /// The answer comes from the coded value source's categorized unit status for this code's Id, not
  /// from the code's own attributes.
  /// </summary>
  public static bool IsClearStatusCode(this Code                code,
                                       ICadCodedValueSource codedValueSource) =>
    codedValueSource.GetCategorizedUnitStatus(code.Id).IsClearCode;

  /// <summary>
  /// A missing agency or agency type attribute becomes an empty string here, unlike GetAgencyAlias,
  /// which passes null through.
  /// </summary>
  public static string GetAgencyKey(this Code code) => code.GetAttributeValue(AgencyKey)     ?? string.Empty;
  public static string GetAgencyTypeKey(this Code code) => code.GetAttributeValue(AgencyTypeKey) ?? string.Empty;
  public static string? GetAgencyAlias(this Code code) => code.GetAttributeValue(AgencyAlias);
}
