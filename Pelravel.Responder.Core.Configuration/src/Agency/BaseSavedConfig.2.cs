/*
 * Stores a configuration DTO as a raw JSON token under "Spec", together with its "SpecFormat"
 * string and an up-to-date flag. GetConfig converts the token back to TDto only when the flag is
 * set and the format matches exactly.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.Configuration.Models.Agency;

public class BaseSavedConfig<TDto>
{
  public BaseSavedConfig()
  {
  }

  public BaseSavedConfig(TDto configDto, string format, bool isUpToDate)
  {
    SetConfig(configDto);
    IsUpToDate = isUpToDate;
    ConfigFormat = format;
  }

  public bool IsUpToDate { get; set; }

  [JsonProperty("SpecFormat")]
  public string ConfigFormat { get; set; }

  [JsonProperty("Spec")]
  private JToken JsonConfig { get; set; }

  public TDto GetConfig(string expectedFormat)
  {
    // Staleness is checked before format, so a stale config reports out-of-date even if its format
    // also differs.
    if (!IsUpToDate)
    {
      throw new FormatException("Config is out-of-date");
    }

    if (ConfigFormat != expectedFormat)
    {
      throw new FormatException(
        $"Config is of unexpected format - expected {expectedFormat} but format was {ConfigFormat}");
    }

    return JsonConfig.ToObject<TDto>();
  }

  private void SetConfig(TDto value)
  {
    if (value != null)
    {
      JsonConfig = JToken.FromObject(value);
    }
  }
}
