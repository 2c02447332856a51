/*
 * Turns the feature shortcut service's shortcut map into a bindable list of ShortcutCommand
 * objects. Each one pairs a shortcut string with a command that asks the service to run the
 * matching action. The list is built in the constructor and rebuilt from scratch whenever the
 * service raises ShortcutsInitialized, which replaces the whole Commands list. Destroy removes the
 * subscription and sets Commands to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Shortcuts;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Global.Main
{
  public class ShortcutCommandsViewModel :
    BaseLoggingViewModel, IDestructible
  {
    private readonly IFeatureShortcutService _featureShortcutService;
    private List<ShortcutCommand> _commands;

    public ShortcutCommandsViewModel(
      ILogger<ShortcutCommandsViewModel> logger,
      IUiContext uiContext,
      IFeatureShortcutService featureShortcutService) : 
      base(logger, uiContext)
    {
      _featureShortcutService = featureShortcutService;

      // Subscribed before the first build, so a later initialisation of shortcuts replaces the
      // list. Destroy must remove this handler, because the event holds a reference to this
      // instance.
      _featureShortcutService.ShortcutsInitialized += FeatureShortcutServiceOnShortcutsInitialized;

      InitialiseCommands();
    }

    private void FeatureShortcutServiceOnShortcutsInitialized(object sender, EventArgs e)
    {
      InitialiseCommands();
    }

    public List<ShortcutCommand> Commands
    {
      get => _commands;
      private set => SetProperty(ref _commands, value);
    }

    private void InitialiseCommands()
    {
      // Each key/value pair becomes one command: the key is the Shortcut passed to the service,
      // and the value is the shortcut string. An empty map gives an empty list, not null.
      Commands = _featureShortcutService
        .Shortcuts
        .Select(x => CreateShortcutCommand(x.Key, x.Value))
        .ToList();
    }

    private ShortcutCommand CreateShortcutCommand(
      Shortcut shortcutType,
      string shortcut)
    {
      var command = CreateCommand(
        UserAction.ExecuteShortcut,
        () =>
        {
          // shortcutType is captured per command, so each command runs only its own shortcut
          // action.
          _featureShortcutService.ExecuteShortcutAction(shortcutType);
        })
        .WithAdditionalScopes(s => s.AddProperty("shortcutType", shortcutType.ToString()));

      return new ShortcutCommand(shortcut, command);
    }

    public void Destroy()
    {
      _featureShortcutService.ShortcutsInitialized -= FeatureShortcutServiceOnShortcutsInitialized;

      // After this call Commands is null, so anything still bound to it must cope with null.
      Commands = null;
    }
  }
}
