using System.Collections;
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Cad.ViewModels.Dialogs;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;
using Pelravel.Responder.Infrastructure.Views.AttachedProperties;
using Pelravel.Responder.Infrastructure.Views.MagicFocus;

namespace Pelravel.Responder.Cad.Views;

public partial class CadUnitStatusUpdateView : UserControl
{
    private DisplayType _previousDisplay;

    public CadUnitStatusUpdateView()
    {
        InitializeComponent();

        DataContextChanged += OnDataContextChanged;
    }

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (DataContext is CadUnitStatusUpdateViewModel vm)
        {
            vm.Context?.FormMagicMode?.RegisterForFocusRequest(FocusIssue);
        }
    }

    private void FocusIssue(IFocusableIssue issue)
    {
        // First try to set the focus the Unit Status field, if that fails, then try to set the focus in the Form.
        if (UnitStatus.TryMagicFocus(issue))
        {
            // When coming from the edit form of a Unit Status, we end up here.
            // When the Unit Status filed needed to have it's content cleared, we set the selected statues to null.
            if (MasterDetails.Display == DisplayType.DetailsOnly)
            {
                MasterDetails.Display = DisplayType.MasterOnly;
            }
        }
        else
        {
            Form.TryMagicFocus(issue);
        }
    }

    private void UnitStatus_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        IList selectedItems = e.AddedItems;
        if (selectedItems is {Count: > 0})
        {
            if (MasterDetails.Display == DisplayType.MasterOnly)
            {
                MasterDetails.Display = DisplayType.DetailsOnly;
            }
            Form.DispatchFocusFirstElement();
        }
    }

    private void MasterDetails_OnDisplayChanged(object sender, RoutedEventArgs e)
    {
        if (_previousDisplay == DisplayType.DetailsOnly 
            && MasterDetails.Display == DisplayType.MasterOnly)
        {
            // Clear the selection from the unit status list, to ensure fresh navigation
            UnitStatus.ClearSelection();
        }

        if (_previousDisplay == DisplayType.None 
            && MasterDetails.Display == DisplayType.MasterOnly 
            && UnitStatus.HasSelection)
        {
            // Except when we programmatically start showing Master-only, on init
            MasterDetails.Display = DisplayType.DetailsOnly;
        }

        _previousDisplay = MasterDetails.Display;
    }
}
