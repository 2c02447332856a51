using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation;

/// <summary>
/// 导航目标可以实现此接口以对参与导航事件做出反应。 它具有额外的能力通知所检查的呈现器是否 导航目标是候选的。
/// </summary>
public interface INavigationAware
{
    /// <summary>
    ///使用以下命令调用以回答导航目标是否为候选导航目标
    /// </summary>
    /// <param name="region">导航请求来源的区域</param>
    /// <param name="p">与导航请求相关的参数</param>
    bool IsNavigationTarget(IRegion region, NavigationParameters p);

    /// <summary>
    /// 导航当前视图时调用。
    /// </summary>
    /// <param name="region">导航请求来源的区域</param>
    /// <param name="p">与导航请求相关联的参数</param>
    void OnNavigatedTo(IRegion region, NavigationParameters p);

    /// <summary>
    /// 在导航到另一个视图之前调用。
    /// </summary>
    /// <param name="region">导航请求来源的区域</param>
    void OnNavigatingFrom(IRegion region);

    /// <summary>
    /// 指定区域范围内的过渡性视图。
    /// </summary>
    /// <remarks>过渡性视图是指不会添加到区域导航历史记录.</remarks>
    bool IsNavigationTransient(IRegion region) => false;
}
