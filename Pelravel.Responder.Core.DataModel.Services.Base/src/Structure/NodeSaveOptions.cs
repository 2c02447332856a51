/*
 * Fixed save presets. ChildOptions defaults to the same instance, so one setting applies at every
 * depth.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Base.Structure;

public class NodeSaveOptions
{
  public static readonly NodeSaveOptions DataSave = new(false, true);

  /// <summary>
  /// The root saves no meta, while its children save meta. Neither level is limited to copyable
  /// values.
  /// </summary>
  public static readonly NodeSaveOptions EntitySave = new(
    false,
    childOptions: new NodeSaveOptions(false, true)
  );

  /// <summary>
  /// Saves only copyable values, with meta.
  /// </summary>
  public static readonly NodeSaveOptions FormDuplicate = new(true, true);

  private NodeSaveOptions(
    bool onlyCopyable,
    bool saveMeta = false,
    NodeSaveOptions? childOptions = null
  )
  {
    OnlyCopyable = onlyCopyable;
    SaveMeta = saveMeta;
    ChildOptions = childOptions ?? this;
  }

  public bool OnlyCopyable { get; }

  public bool SaveMeta { get; }

  public NodeSaveOptions ChildOptions { get; }
}
