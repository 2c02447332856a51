/*
 * Fixed load presets. Each carries ChildOptions, which can apply different settings below the top
 * level.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Base.Structure;

public class NodeLoadOptions
{
  public static readonly NodeLoadOptions DataLoad = new(
    false,
    OverwriteMode.Always,
    true
  );

  public static readonly NodeLoadOptions FormDuplicate = new(
    true,
    OverwriteMode.Always,
    true
  );

  public static readonly NodeLoadOptions EntityLoadAlwaysOverwrite = EntityOptions(
    OverwriteMode.Always
  );

  public static readonly NodeLoadOptions EntityLoadStandardOverwrite = EntityOptions(
    OverwriteMode.DefaultOrPrefix
  );

  private NodeLoadOptions(
    bool useDefaultFallback,
    OverwriteMode overwriteMode,
    bool loadMeta = false,
    NodeLoadOptions? childOptions = null
  )
  {
    UseDefaultFallback = useDefaultFallback;
    OverwriteMode = overwriteMode;
    LoadMeta = loadMeta;
    // With no child options, the same instance applies at every depth.
    ChildOptions = childOptions ?? this;
  }

  public bool UseDefaultFallback { get; }

  public OverwriteMode OverwriteMode { get; }

  public bool LoadMeta { get; }

  public NodeLoadOptions ChildOptions { get; }

  private static NodeLoadOptions EntityOptions(OverwriteMode overwriteMode) =>
    new(true, overwriteMode, childOptions: new NodeLoadOptions(true, overwriteMode, true));
}
