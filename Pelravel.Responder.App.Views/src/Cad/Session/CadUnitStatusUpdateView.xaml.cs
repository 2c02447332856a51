/*
 * Shows the unit status picker as the master and a form as the detail in a master/detail layout.
 * Picking a status moves to the detail and focuses the form's first element. Returning from the
 * detail to the master clears the pick. Form issues go to the status field first, which brings the
 * master into view, and otherwise go to the form.
 */
using Pelravel.Responder.App.ViewModels.Cad.Session;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;
using Pelravel.Responder.Infrastructure.Views.AttachedProperties;
using Pelravel.Responder.Infrastructure.Views.MagicFocus;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Session;

/// <summary>
/// Interaction logic for CadUnitStatusUpdateView.xaml
/// </summary>
public partial class CadUnitStatusUpdateView : UserControl
{
    /// <summary>
    /// The Display value at the last change, used to tell which direction the layout moved.
    /// </summary>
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
            // Registration is repeated on every DataContext change. If the form, its context or
            // its magic mode is missing, the null-conditional calls register nothing.
            vm.SimpleForm?.Context?.FormMagicMode?.RegisterForFocusRequest(FocusIssue);
        }
    }

    private void FocusIssue(IFocusableIssue issue)
    {
        // The status field sits in the master, so the layout must leave the detail for the focused
        // search box to be visible.
        if (UnitStatus.TryMagicFocus(issue))
        {
            if (MasterDetails.Display == DisplayType.Detail)
            {
                MasterDetails.Display = DisplayType.Master;
            }
        }
        else
        {
            Form.TryMagicFocus(issue);
        }
    }

    private void UnitStatus_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        IList list = e.AddedItems;
        // Only a change that adds an item counts. A cleared selection does not switch the view or
        // move focus.
        if (list is { Count: > 0 })
        {
            if (MasterDetails.Display == DisplayType.Master)
            {
                MasterDetails.Display = DisplayType.Detail;
            }

            Form.DispatchFocusFirstElement();
        }
    }

    private void MasterDetails_OnDisplayChanged(object sender, RoutedEventArgs e)
    {
        // Going back from the detail drops the pick, so choosing the same status again raises a
        // new selection change.
        if (_previousDisplay == DisplayType.Detail && MasterDetails.Display == DisplayType.Master)
        {
            UnitStatus.ClearSelection();
        }

        // If the layout drops from Both to Master while a status is still picked, it is switched
        // to Detail so the form stays on screen.
        if (_previousDisplay == DisplayType.Both && MasterDetails.Display == DisplayType.Master &&
            UnitStatus.HasSelection)
        {
            MasterDetails.Display = DisplayType.Detail;
        }

        _previousDisplay = MasterDetails.Display;
    }
}
