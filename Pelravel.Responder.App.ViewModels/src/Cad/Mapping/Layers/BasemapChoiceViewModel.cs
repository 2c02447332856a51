/*
 * Presents the base maps from a basemap controller as a single-choice list and keeps the list and
 * the controller in step in both directions. Each base map is wrapped in a
 * SelectableBaseMapViewModel whose selection event is handled here. When the user selects an
 * entry, the other entries are cleared silently and the choice is pushed to the controller.
 * Controller events come back through the UI dispatcher: a new selection updates the flags without
 * raising entry events, and a change in the available maps rebuilds the whole list. Destroy
 * detaches all handlers.
 */
using Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Pelravel.Responder.App.ViewModels.Cad.Mapping.Layers
{
   public class BasemapChoiceViewModel : BaseViewModel, IDestructible
   {
      private readonly IUiContext _context;
      private readonly IBasemapController _basemapController;
      private ObservableCollection<SelectableBaseMapViewModel> _basemapChoices;

      public BasemapChoiceViewModel(IUiContext context, IBasemapController basemapController)
      {
         _context = context;
         _basemapController = basemapController;

         BasemapChoices = new ObservableCollection<SelectableBaseMapViewModel>(_basemapController.Basemaps.Select(CreateBasemapVm));
         _basemapController.SelectedBaseMapChanged += OnSelectedBasemapChanged;
         _basemapController.AvailableBaseMapsChanged += OnAvailableBasemapsChanged;
      }

      public string Label => Pelravel.Responder.Core.Mapping.ViewModels.Properties.Resources.Map_MapType;

      public ObservableCollection<SelectableBaseMapViewModel> BasemapChoices
      {
         get => _basemapChoices;
         set => SetProperty(ref _basemapChoices, value);
      }

      /// <summary>
      /// Null when no entry is flagged, for example when the controller's selected base map is not
      /// among its listed base maps.
      /// </summary>
      public SelectableBaseMapViewModel Selected => BasemapChoices.FirstOrDefault(x => x.IsSelected);

      private void OnSelectedBasemapChanged(object sender, EventArgs e)
      {
         _context.DispatchService.InvokeAsync(() =>
         {
            BasemapChoices.ForEach(vm =>
            {
               // Uses the silent update so this sync does not re-enter OnBasemapSelectionChanged
               // and write the selection back to the controller.
               vm.UpdateIsSelectedWithoutEvent(_basemapController.SelectedBasemap == vm.Value);
            });
            RaisePropertyChanged(nameof(Selected));
         });
      }
      
      private void OnAvailableBasemapsChanged(object sender, EventArgs e)
      {
         _context.DispatchService.InvokeAsync(() =>
         {
            // Each rebuilt entry takes its flag from the controller's current selection in
            // CreateBasemapVm.
            return BasemapChoices = new ObservableCollection<SelectableBaseMapViewModel>(_basemapController.Basemaps.Select(CreateBasemapVm));
         });
      }

      private SelectableBaseMapViewModel CreateBasemapVm(IBaseMapViewModel arg)
      {
         var vm = new SelectableBaseMapViewModel(arg.DisplayName, arg);
         vm.IsSelected = _basemapController.SelectedBasemap == arg;
         vm.IsSelectedChanged += OnBasemapSelectionChanged;
         return vm;
      }

      private void OnBasemapSelectionChanged(object sender, EventArgs e)
      {
         if (sender is SelectableBaseMapViewModel selectedVm && selectedVm.IsSelected &&
             selectedVm.IsSelected)
         {
             // This ensures that only one base map can be selected at a time
             foreach (var vm in BasemapChoices.Where(x => x != selectedVm))
             {
                 vm.UpdateIsSelectedWithoutEvent(false);
             }
            _basemapController.SelectedBasemap = selectedVm.Value;
         }
         else if(sender is SelectableBaseMapViewModel deselectedVm && !deselectedVm.IsSelected)
         {
            // Unchecking the selected entry directly sets it back to selected, so the user cannot
            // leave the list with no base map chosen.
            deselectedVm.IsSelected = true;
         }
         
         RaisePropertyChanged(nameof(Selected));
      }

      public void Destroy()
      {
         BasemapChoices.ForEach(vm => { vm.IsSelectedChanged -= OnBasemapSelectionChanged; });
         _basemapController.SelectedBaseMapChanged -= OnSelectedBasemapChanged;
         _basemapController.AvailableBaseMapsChanged -= OnAvailableBasemapsChanged;
      }
   }
}
