/*
 * Unit status picker built from a search box and a status list. It passes the list's selection
 * changes on through its own SelectionChanged event, reports whether a status is chosen, and can
 * clear that choice. It also takes focus when a form issue belongs to the field it is bound to.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.Views.MagicFocus;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Session;

/// <summary>
/// Interaction logic for CadUnitStatusFieldView.xaml
/// </summary>
public partial class CadUnitStatusFieldView : UserControl
{
    public event EventHandler<SelectionChangedEventArgs>? SelectionChanged;
    public CadUnitStatusFieldView()
    {
        InitializeComponent();
    }

    public bool HasSelection => StatusList.SelectedValue is not null;

    /// <summary>
    /// Claims an issue only when the issue's ParentField equals this view's DataContext. A false
    /// result tells the caller to route the issue elsewhere.
    /// </summary>
    public bool TryMagicFocus(IFocusableIssue focusableIssue)
    {
        if (Equals(focusableIssue?.ParentField, DataContext))
        {
            SearchTextBox.TryMagicFocus();
            return true;
        }

        return false;
    }

    public void ClearSelection()
    {
        StatusList.SelectedValue = null;
    }

    /// <summary>
    /// The original sender and arguments are passed through unchanged, so handlers see the list's
    /// added and removed items.
    /// </summary>
    private void StatusList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        SelectionChanged?.Invoke(sender, e);
    }
}
