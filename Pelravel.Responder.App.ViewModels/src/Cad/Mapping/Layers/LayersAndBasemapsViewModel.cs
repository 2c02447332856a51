/*
 * Drives the layers panel, which shows a tree of feature layers with tri-state check boxes and a
 * base map chooser together in BasemapsAndLayers. Initialize builds the tree from the supported
 * layers under a synthetic root. Each leaf's visibility comes from saved preferences or the
 * layer's own default, and each group's visibility comes from its children. Any check change in
 * the tree flattens every node into layer settings and writes them to user preferences, and a
 * preferences update refreshes the tree. The preferences subscription starts in the constructor,
 * so Initialize must run before that event fires, and Destroy releases both child view models.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Messages;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;
using Pelravel.Responder.Core.Mapping.Services.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Properties;
using Pelravel.Responder.Core.Preferences.Models.Mapping;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Pelravel.Responder.App.ViewModels.Cad.Mapping.Layers
{
   public class LayersAndBasemapsViewModel : BaseLoggingViewModel, IParameterizedViewModel<IMapController>, ITabDetail, IDestructible
   {
      private readonly IMapLayersService _layersService;
      private readonly IUserPreferencesService _userPreferencesService;

      private MapLayerSelectionViewModel _layersTree;
      private ICollection<BaseViewModel> _basemapsAndLayers;
      private LoggingActionCommand _closeCommand;
      private BasemapChoiceViewModel _basemapsTree;

      public LayersAndBasemapsViewModel(ILogger<LayersAndBasemapsViewModel> logger, IUiContext context, IMapLayersService layersService, IUserPreferencesService userPreferencesService) : base(logger, context)
      {
         _layersService = layersService;
         _userPreferencesService = userPreferencesService;
         _userPreferencesService.LayerPreferencesUpdated += OnLayerPreferencesUpdated;
      }

      public string Title => Resources.Map_SetFeatureLayers;
      
      private IEnumerable<IMapLayer> AllLayers => _layersService.Layers.Where(x => x.IsSupported);

      public ICollection<BaseViewModel> BasemapsAndLayers
      {
         get => _basemapsAndLayers;
         set => SetProperty(ref _basemapsAndLayers, value);
      }
      
      public LoggingActionCommand CloseCommand => _closeCommand ??= CreateCommand(UserAction.CloseLayersPanel, Close);

      public void Initialize(IMapController mapController)
      {
         // Plain layers and AllVisible groups return null rather than a child list; for the other
         // groups, unsupported children are filtered out.
         IEnumerable<IMapLayer> GetLayerChildren(IMapLayer layer)
         {
            // Only return children when the group supports child layer visibility setting
            if (layer is IMapGroupLayer groupLayer && groupLayer.GroupVisibility != MapGroupVisibility.AllVisible)
               return groupLayer.Layers.Where(x => x.IsSupported);
            return null;
         }
         
         // The root wraps only supported layers and is labelled through x.Name, and IsVisible
         // supplies each node's tri-state check value.
         _layersTree = new MapLayerSelectionViewModel(new AllMapLayers(AllLayers),
                                                      GetLayerChildren,
                                                      IsVisible,
                                                      x => x.Name)
         {
            IsRoot = true
         };
         _layersTree.IsSelectedChanged += LayersTreeOnIsSelectedChanged;

         _basemapsTree = new BasemapChoiceViewModel(_uiContext, mapController.BasemapController);
         
         BasemapsAndLayers = new ObservableCollection<BaseViewModel>(new BaseViewModel[] { _basemapsTree, _layersTree });
      }
      
      private void OnLayerPreferencesUpdated(object sender, EventArgs e)
      {
         // Re-applies visibility to the tree after the preference store reports a change.
         _layersTree.UpdateVisibility();
      }

      private void LayersTreeOnIsSelectedChanged(object sender, EventArgs e)
      {
         // Starts from the root's direct items, so the synthetic root itself is never saved, but
         // every descendant is, groups included.
         var layerVisibilities = _layersTree.Items.SelectMany(GetAllLayerVisibilities);
         _userPreferencesService.UpdateLayerPreferences(layerVisibilities);
      }

      private IEnumerable<LayerSetting> GetAllLayerVisibilities(MapLayerSelectionViewModel vm)
      {
         // Emits the node before its descendants, depth first, so the settings follow the tree's
         // order.
         yield return new LayerSetting
         {
            Id = vm.Node.Id,
            Label = vm.Label,
            IsVisible = vm.IsSelected != false // include indeterminate as visible
         };
         
         if (vm.Items.Count > 0)
         {
            foreach (var child in vm.Items)
            {
               foreach (var layerSetting in GetAllLayerVisibilities(child))
               {
                  yield return layerSetting;
               }
            }
         }
      }

      /// <summary>
      /// Returns true or false for a definite state, and null for a group whose children disagree.
      /// </summary>
      private bool? IsVisible(IMapLayer layer)
      {
         // If the group layer is set to AnyVisible it is considered visible if any direct child is visible
         if (layer is IMapGroupLayer { GroupVisibility: MapGroupVisibility.AnyVisible } gl)
         {
            // A child that is indeterminate does not count as visible. One true child gives true
            // and anything else gives false, so this branch never returns null.
            return gl.Layers.Where(x => x.IsSupported).Any(x => IsVisible(x) == true);
         }

         // Otherwise use the logic that group layers are visible if all children are visible 
         if (layer is IMapGroupLayer groupLayer)
         {
            // For example, children true and false give null, and an empty group also gives null.
            return groupLayer.Layers.Where(x => x.IsSupported).GetIndeterminateState(IsVisible);
         }

         // For a leaf layer, a saved setting for its id wins; without one, the layer's own
         // IsVisible default is used.
         return _userPreferencesService.GetMapPreferences().LayersSettings.TryGetValue(layer.Id, out var layerVisibility)
                   ? layerVisibility.IsVisible
                   : layer.IsVisible;
      }

      private void Close()
      {
         _uiContext.Messenger.Publish(CloseTabDetailMessage.CloseTab(this));
      }

      public void OnDetailsOpened()
      { }

      /// <summary>
      /// Closing the detail tears down both trees and the preference subscription.
      /// </summary>
      public void OnDetailsClosed()
      {
         Destroy();
      }

      public void Destroy()
      {
         // Fields are set to null after teardown, so a second Destroy call, or one made before
         // Initialize, skips this block.
         if (_layersTree != null)
         {
            _layersTree.IsSelectedChanged -= LayersTreeOnIsSelectedChanged;
            _layersTree.Destroy();
            _layersTree = null;
         }

         if (_basemapsTree != null)
         {
            _basemapsTree.Destroy();
            _basemapsTree = null;
         }

         _userPreferencesService.LayerPreferencesUpdated -= OnLayerPreferencesUpdated;
      }
   }
}
