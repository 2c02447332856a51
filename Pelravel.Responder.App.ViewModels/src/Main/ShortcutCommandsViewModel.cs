/*
 * Turns the feature shortcut service's shortcut table into bindable commands. Each entry's
 * shortcut type becomes a command that asks the service to run that shortcut's action, paired with
 * the entry's shortcut string. The list is built in the constructor and rebuilt in full whenever
 * the service reports that its shortcuts are initialised, so shortcuts that are not ready at
 * construction still show up once the event arrives.
 */
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Shortcuts;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.App.ViewModels.Main
{
    public class ShortcutCommandsViewModel : ViewModelBase, IDestructible
    {
        private readonly IFeatureShortcutService _featureShortcutService;
        private List<ShortcutCommand> _commands;

        public ShortcutCommandsViewModel(IFeatureShortcutService featureShortcutService)
        {
            _featureShortcutService = featureShortcutService;
           // Subscribes before the first build, so an initialisation event that arrives after this
           // point still leads to a rebuild.
           _featureShortcutService.ShortcutsInitialized += FeatureShortcutServiceOnShortcutsInitialized;
            InitialiseCommands();
        }

        private void FeatureShortcutServiceOnShortcutsInitialized(object sender, System.EventArgs e)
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
            // A new list replaces the old one instead of changing it in place, so the property
            // setter raises a change notification and bindings pick up the new set.
            Commands = _featureShortcutService.Shortcuts
                .Select(x => CreateShortcutCommand(x.Key, x.Value))
                .ToList();
        }

        private  ShortcutCommand CreateShortcutCommand(Shortcut shortcutType, string shortcut)
        {
            // The lambda captures the shortcut type of this entry, so each command runs only its
            // own shortcut's action when executed.
            var command = new ActionCommand(() => { _featureShortcutService.ExecuteShortcutAction(shortcutType);
            });
            return new ShortcutCommand(shortcut, command);
        }

        public void Destroy()
        {
            _featureShortcutService.ShortcutsInitialized -= FeatureShortcutServiceOnShortcutsInitialized;
            // Clearing Commands drops the built commands; an initialisation event after Destroy no
            // longer reaches this instance because the handler was removed just before.
            Commands = null;
        }
    }
}
