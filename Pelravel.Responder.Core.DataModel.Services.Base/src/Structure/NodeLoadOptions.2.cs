/*
 * Presets for how a node load handles absent values and existing data. The private constructor
 * restricts callers to the three static presets. Each property access builds a new instance.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Base.Structure;

public class NodeLoadOptions
{
    private NodeLoadOptions(bool useDefaultFallback, OverwriteMode overwriteMode)
    {
        UseDefaultFallback = useDefaultFallback;
        OverwriteMode = overwriteMode;
    }

    public static NodeLoadOptions LoadDataWithoutDefault => new(false, Structure.OverwriteMode.Always);
    public static NodeLoadOptions ReplaceData => new(true, Structure.OverwriteMode.Always);
    /// <summary>
    /// UpdateData differs from ReplaceData only in its overwrite mode: DefaultOrPrefix instead of
    /// Always.
    /// </summary>
    public static NodeLoadOptions UpdateData => new(true, Structure.OverwriteMode.DefaultOrPrefix);

    public bool UseDefaultFallback { get; }
    public OverwriteMode OverwriteMode { get; }
}
