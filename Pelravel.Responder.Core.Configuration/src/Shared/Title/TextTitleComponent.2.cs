/*
 * Title component holding literal text plus optional translations, with LocalizedValue choosing
 * the text for a given locale.
 */
using Pelravel.Responder.Core.Configuration.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Title;

public class TextTitleComponent : ITitleComponent
{
    private IDictionary<string, string> _localeToValueMap;
    /// <summary>
    /// Built on the first lookup from ValueTranslations through ToTranslationDictionary and then
    /// cached, so later changes to ValueTranslations are not seen.
    /// </summary>
    private IDictionary<string, string> LocaleToValueMap => _localeToValueMap ??= ValueTranslations.ToTranslationDictionary();

    /// <summary>
    /// Returns the translation for the locale when one exists and falls back to Value otherwise.
    /// For example, with only "fr" translated, asking for "de" returns Value.
    /// </summary>
    public string LocalizedValue(string locale)
    {
        if (LocaleToValueMap.TryGetValue(locale, out var value))
        {
            return value;
        }

        return Value;
    }

    [JsonProperty("titleType", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public TitleComponentTitleType TitleType { get; set; }

    [JsonProperty("value", Required = Required.Always)]
    public string Value { get; set; }
    
    [JsonProperty("valueTranslations", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<Translation> ValueTranslations { get; set; }
}
