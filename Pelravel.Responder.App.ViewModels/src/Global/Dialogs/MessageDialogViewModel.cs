/*
 * Fills a modal message dialog from navigation parameters when it is shown and cleans up its
 * buttons and title when it closes. OnShown reads the icon, title, content and buttons from fixed
 * parameter keys. It keeps the title as an object in DynamicTitle, copies it to Title only when it
 * is a string, and links every button to this dialog. Icon, Content and Buttons have private
 * setters, so only OnShown fills them. OnClosed destroys the buttons and, when the title object is
 * IDestructible, the title too.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

#endregion

namespace Pelravel.Responder.App.ViewModels.Global.Dialogs
{
  /// <summary>
  /// View model for a modal message dialog.
  /// </summary>
  public class MessageDialogViewModel :
    BaseDialogViewModel,
    IMessageDialog
  {
    private MessageDialogIcon _icon;
    /// <summary>
    /// Holds the title as an object because it may be a plain string or an object with its own
    /// lifetime.
    /// </summary>
    private object _dynamicTitle;
    private string _content;
    private List<MessageDialogButton> _buttons;

    public MessageDialogViewModel(
      ILogger<MessageDialogViewModel> logger,
      IUiContext uiContext) :
      base(logger, uiContext)
    {
    }

    public MessageDialogIcon Icon
    {
      get => _icon;
      private set => SetProperty(ref _icon, value);
    }

    public object DynamicTitle
    {
      get => _dynamicTitle;
      set => SetProperty(ref _dynamicTitle, value);
    }

    public string Content
    {
      get => _content;
      private set => SetProperty(ref _content, value);
    }

    public List<MessageDialogButton> Buttons
    {
      get => _buttons;
      private set => SetProperty(ref _buttons, value);
    }

    public override bool IsNavigationTarget(NavigationParameters p)
    {
      return false;
    }

    public override void OnShown(NavigationParameters p)
    {
      // The base handling runs before the dialog's own fields are filled.
      base.OnShown(p);

      Icon = p.Get<MessageDialogIcon>("MessageDialogIcon");
      DynamicTitle = p.Get<object>("MessageDialogTitle");
      // A title that is not a string leaves Title null, while the object stays available through
      // DynamicTitle.
      Title = DynamicTitle as string;
      Content = p.Get<string>("MessageDialogContent");
      // ToList copies the passed sequence, so later changes to the caller's collection do not
      // affect this dialog.
      Buttons = p.Get<IEnumerable<MessageDialogButton>>("MessageDialogButtons").ToList();
      // Each button receives a reference to this dialog through LinkToDialog.
      Buttons.ForEach(x => x.LinkToDialog(this));
    }

    public override void OnClosed()
    {
      base.OnClosed();

      // Assumes OnShown has already run, because that is the only place Buttons is assigned.
      Buttons.ForEach(x => x.Destroy());

      // String titles are skipped. Only a title object that implements IDestructible is destroyed
      // with the dialog.
      if (DynamicTitle is IDestructible titleObj)
      {
        titleObj.Destroy();
      }
    }
  }
}
