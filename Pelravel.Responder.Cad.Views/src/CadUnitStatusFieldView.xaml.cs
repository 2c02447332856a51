/*
 * Wraps a status list and a search box, re-raising list selection changes through SelectionChanged
 * and letting callers query or clear the selection.
 */
using System;
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.Views.MagicFocus;

namespace Pelravel.Responder.Cad.Views;

public partial class CadUnitStatusFieldView : UserControl
{
    public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

    public CadUnitStatusFieldView()
    {
        InitializeComponent();
    }

    public bool HasSelection => StatusList.SelectedValue != null;

    public bool TryMagicFocus(IFocusableIssue focusableIssue)
    {
        // A null issue yields null, which equals a null DataContext, so such a request is claimed
        // only when no data context is set.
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

    private void StatusList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        SelectionChanged?.Invoke(sender, e);
    }
}
