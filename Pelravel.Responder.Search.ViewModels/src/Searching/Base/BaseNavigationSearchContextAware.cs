/*
 * Base view model for wizard search pages that takes its search setup from navigation parameters.
 * On navigation it first adjusts the parameters when entity data is passed: it wraps the caller's
 * entity callback and, if no context was given, builds an entity-search context. It then reads the
 * dialog tag and search context, fills in a title from the context's entity if none is set, and
 * refreshes the close command. The close command is enabled only for entity searches and, like the
 * wrapped callback, ends in the overridable Close.
 */
#region

using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.Search.ViewModels.Properties;
using Pelravel.Responder.Search.ViewModels.Searching.Entity;

#endregion

namespace Pelravel.Responder.Search.ViewModels.Searching.Base;

public class BaseNavigationSearchContextAware : ViewModelNavigationBase, IWizardItemViewModel
{
    #region PrivateFields

    private SearchContext _context;

    private ActionCommand _closeDialogCommand;

    private string _title;
    private string _subtitle;
    private object _tag;

    private System.Action<IEntityData> _callback;

    #endregion

    #region PublicFields

    #endregion

    #region Properties

    public string Title
    {
        get => _title;
        protected set => SetProperty(ref _title, value);
    }

    public string Subtitle
    {
        get => _subtitle;
        protected set => SetProperty(ref _subtitle, value);
    }

    public IUiContext UiContext { get; }

    public SearchContext Context
    {
        get => _context;
        protected set => SetProperty(ref _context, value);
    }

    #endregion

    protected BaseNavigationSearchContextAware(IUiContext uiContext) => UiContext = uiContext;

    #region IWizardItemViewModel

    public virtual DialogType DialogType => DialogType.Normal;
    public virtual bool HasDetailBar => true;

    public object Tag => _tag;

    #endregion

    #region Commands

    /// <summary>
    /// Created on first use; CanCloseDialog reads Context, so callers must raise
    /// RaiseCanExecuteChanged whenever Context changes.
    /// </summary>
    public ActionCommand CloseDialogCommand => _closeDialogCommand ??= new ActionCommand(Close, CanCloseDialog);

    #endregion

    #region LifeCycle

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);

        if (p["EntityData"] != null)
        {
            // This runs before the reads below because it may write a new "SearchContext" and
            // "EntityCallback" into the parameters, which those reads then pick up.
            SetupEntitySearchContext(p);
        }

        _tag = p.Get<object>("DialogTag");
        Context = p.Get<SearchContext>("SearchContext");

        // A title already set, for example by a derived class, is kept; otherwise one is
        // generated, which may still leave it null.
        Title ??= GenerateTitle();

        // Context was just replaced, so bound controls must re-query CanCloseDialog.
        CloseDialogCommand.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Builds the title from the current entity's label, and returns null when there is no context
    /// or no current entity.
    /// </summary>
    private string GenerateTitle()
    {
        if (Context?.CurrentEntity is { } e)
        {
            return string.Format(Resources.Search_EntitySearchTitle, e.ToLabel());
        }

        return null;
    }

    #endregion

    private void SetupEntitySearchContext(NavigationParameters p)
    {
        _callback = p.Get<System.Action<IEntityData>>("EntityCallback");
        if (_callback != null)
        {
            // The wrapper is stored before the context is built below, so the new context gets
            // CallbackAndClose and choosing an entity runs the caller's callback and then closes
            // the wizard.
            p["EntityCallback"] = (System.Action<IEntityData>)CallbackAndClose;
        }

        if (p["SearchContext"] == null)
        {
            var textSearchContext = SearchContext.WithEntitySearch("WizardDialogRegion", p.Get<IEntityData>("EntityData"), p.Get<System.Action<IEntityData>>("EntityCallback"));
            p["SearchContext"] = textSearchContext;
        }
    }

    private void CallbackAndClose(IEntityData data)
    {
        _callback?.Invoke(data);
        Close();
    }

    /// <summary>
    /// True only when a context exists and it was built with a master entity.
    /// </summary>
    private bool CanCloseDialog() => Context is { IsEntitySearch: true };
    protected virtual void Close() => UiContext.DialogService.CloseWizard();
}
