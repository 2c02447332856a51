/*
 * Immutable pair of flags given when a region is created. Default returns a new instance on each
 * call, with journal recording on and auto clearing off.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation;

public class RegionCreationOptions
{
    public RegionCreationOptions(bool recordJournal, bool autoClearRegion)
    {
        RecordJournal = recordJournal;
        AutoClearRegion = autoClearRegion;
    }
    
    /// <summary>
    /// 如果为true，区域将被允许记录一个历史的ViewModel激活。
    /// </summary>
    public bool RecordJournal { get; }
    
    /// <summary>
    /// 如果为true，区域将自动清理非活动的ViewModel。
    /// </summary>
    public bool AutoClearRegion { get; }

    /// <summary>
    /// 默认创建选项
    /// </summary>
    public static RegionCreationOptions Default => new(recordJournal: true, autoClearRegion: false);
}
