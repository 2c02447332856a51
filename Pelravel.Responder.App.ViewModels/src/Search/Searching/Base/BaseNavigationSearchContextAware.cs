/*
 * Base for search view models shown in the wizard dialog, keeping the search context they were
 * opened with. When entity data is present, OnNavigatedTo first swaps the caller's callback for
 * one that also closes the wizard, and builds a SearchInfo if none came with the parameters. It
 * then reads the dialog tag and SearchInfo and fills in a title. The subclasses here call it
 * before reading parameters themselves, so they see the swapped callback and the built SearchInfo.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Search.Navigation;
using Pelravel.Responder.App.ViewModels.Search.Properties;
using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Search;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using System;
using System.Windows.Input;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.Base;

/// <summary>
///     Base class for search result models.
/// </summary>
public class BaseNavigationSearchContextAware : BaseNavigationViewModel, IWizardItemViewModel
{
    private SearchInfo _info;
    private ActionCommandBase _closeDialogCommand;

    private string _title;
    private string _subtitle;
    private object _tag;
    private Action<IEntityData> _callback;


    protected BaseNavigationSearchContextAware(ILogger<BaseNavigationSearchContextAware> logger, IUiContext uiContext) : base(logger, uiContext)
    {
        UiContext = uiContext;
    }
    

    public string Title
    {
        get => _title;
        protected set => SetProperty(ref _title, value, nameof(Title));
    }

    public string Subtitle
    {
        get => _subtitle;
        protected set => SetProperty(ref _subtitle, value, nameof(Subtitle));
    }

    public IUiContext UiContext { get; }

    public SearchInfo Info
    {
        get => _info;
        internal set => SetProperty(ref _info, value, nameof(Info));
    }

    public virtual DialogType DialogType => DialogType.FullHeight;

    public virtual bool HasDetailBar => true;

    public object Tag => _tag;

    /// <summary>
    /// Enabled only when there is no SearchInfo or it marks a dialog. OnNavigatedTo raises
    /// CanExecuteChanged after Info changes.
    /// </summary>
    public ICommand CloseDialogCommand => _closeDialogCommand ?? (_closeDialogCommand 
    = CreateCommand(UserAction.CloseDialog, Close, CanCloseDialog));

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);

        // The entity context must be set up before SearchInfo is read below, because it may add
        // that parameter.
        if (p[NavigationParameter.EntityData] != null)
        {
            SetupEntitySearchContext(p);
        }

        _tag = p.Get<object>(NavigationParameter.DialogTag);
        Info = p.Get<SearchInfo>(NavigationParameter.SearchInfo);

        // Keeps a title a subclass has already set; otherwise builds one from Info, which is why
        // Info is assigned first. Without a current entity, the title stays null.
        Title ??= GenerateTitle();
        _closeDialogCommand?.RaiseCanExecuteChanged();
    }
    
    /// <summary>
    ///     Generate view title using passed <see cref="SearchInfo" />.
    /// </summary>
    private string GenerateTitle()
    {
        return Info?.CurrentEntity is { } entity
            ? string.Format(Resources.Search_EntitySearchTitle, entity.ToLabel())
            : null;
    }

    private void SetupEntitySearchContext(NavigationParameters p)
    {
        _callback = p.Get<Action<IEntityData>>(NavigationParameter.EntityCallback);

        if (_callback != null)
        {
            // Replaces the parameter in place, so anything that reads EntityCallback later,
            // including the SearchInfo built below, gets the wrapper rather than the original.
            p[NavigationParameter.EntityCallback] = new Action<IEntityData>(CallbackAndClose);
        }

        // Built only when no SearchInfo was passed in; one that was passed in is used unchanged.
        if (p[NavigationParameter.SearchInfo] == null)
        {
            //Not provided by a wizard handoff from MapWizard, create and inject
            var searchInfo = SearchInfo
                .WithEntitySearch("WizardDialogRegion",
                p.Get<IEntityData>(NavigationParameter.EntityData),
                p.Get<Action<IEntityData>>(NavigationParameter.EntityCallback),
                p.Get<bool>(NavigationParameter.IsSimpleEntityQuery),
                p.Get<Core.DataModel.Services.Cad.ICadIncidentKey>(NavigationParameter.AssociatedIncidentKey));

            p[NavigationParameter.SearchInfo] = searchInfo;
        }
    }

    private void CallbackAndClose(IEntityData data)
    {
        // Runs the caller's callback first, then closes the wizard whether or not a callback was
        // stored.
        _callback?.Invoke(data);
        Close();
    }

    private bool CanCloseDialog() => Info == null || Info.IsDialog;

    /// <summary>
    /// Overridable. The default closes the whole wizard through the dialog service.
    /// </summary>
    protected virtual void Close()
    {
        UiContext.DialogService.CloseWizard();
    }
}
