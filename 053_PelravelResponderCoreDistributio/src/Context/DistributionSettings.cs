namespace Pelravel.Responder.Core.Distribution.Internal.Context;

public class DistributionSettings
{
    public string BaseUrl { get; set; }
}
