/*
 * Recent-searches wizard page used to pick an entity. On navigation it reads the entity data and a
 * callback from the navigation parameters, then points the shared search history at an entity
 * search for this region. When an entity is chosen, the caller's callback runs and the wizard
 * closes.
 */
using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using Pelravel.Responder.Core.DataModel.ViewModels.Search;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Microsoft.Extensions.Logging;
using System;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchHistory;

public class EntitySearchHistoryViewModel : BaseWizardItemViewModel, IEntitySearchHistoryViewModel
{
    private Action<IEntityData> _callback;

    public EntitySearchHistoryViewModel(ILogger<EntitySearchHistoryViewModel> logger, IUiContext uiContext, 
        SearchHistoryViewModel searchHistoryViewModel) : base(logger, uiContext)
    {
        SearchHistoryViewModel = searchHistoryViewModel;
        Title = TextUtil.ToTitleCase(Resources.DataModel_RecentSearches);
    }

    public SearchHistoryViewModel SearchHistoryViewModel { get; }

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);
        
        var entityData = p.Get<IEntityData>("EntityData");

        _callback = p.Get<Action<IEntityData>>("EntityCallback");
        
        // The region name scopes the search, and Close is handed in as the step that runs on
        // completion.
        var searchInfo = SearchInfo.WithEntitySearch(region.Name, entityData, Close);
        
        SearchHistoryViewModel.SetContext(searchInfo);
    }

    private void Close(IEntityData entityData)
    {
        // The callback runs before the wizard closes; when no callback was supplied, only the
        // close happens.
        _callback?.Invoke(entityData);
        _uiContext.DialogService.CloseWizard();
    }
}
