/*
 * Builds Newtonsoft.Json settings. The defaults write enums as names and leave date-like strings
 * unparsed, and an optional contract resolver relaxes Required rules. DefaultSettings returns a
 * fresh instance on every call, while the Add methods change the instance they receive and return
 * it for chaining.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Infrastructure.Util.Json;

public static class NewtonsoftSerializerSettings
{
  public static JsonSerializerSettings DefaultSettings()
  {
    // The settings are a new object each time, so callers can change them without affecting one
    // another.
    var settings = new JsonSerializerSettings();

    return AddDefaults(settings);
  }

  public static JsonSerializerSettings CreateSettings(bool skipRequiredPropertyValidation = false)
  {
    var settings = DefaultSettings();

    // The resolver is added on top of the defaults, so the relaxed settings also keep the enum
    // converter and the date handling.
    if(skipRequiredPropertyValidation)
      AddOptionalPropertiesContractResolver(settings);

    return settings;
  }

  public static JsonSerializerSettings AddDefaults(JsonSerializerSettings settings)
  {
    settings.Converters.Add(new StringEnumConverter());
    // With DateParseHandling.None, strings that look like dates are read as plain strings instead
    // of being converted to DateTime. Calling AddDefaults twice on one instance adds a second enum
    // converter.
    settings.DateParseHandling = DateParseHandling.None;

    return settings;
  }

  public static JsonSerializerSettings AddOptionalPropertiesContractResolver(JsonSerializerSettings settings)
  {
    settings.ContractResolver = new OptionalPropertiesContractResolver();

    return settings;
  }
}
