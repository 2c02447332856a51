/*
 * Provides the "add new" row shown inside a list item. It reuses the parent list's add command and
 * label, and keeps its own visibility equal to the parent's IsEditable. The constructor subscribes
 * to the parent's IsEditable changes and Destroy removes that subscription, so Destroy must be
 * called before the row is dropped.
 */
using System;
using System.ComponentModel;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class AddNewItemViewModel : ViewModelBase, IFormContentViewModel, IDestructible
{
    private bool _isVisible;
    private readonly IUiDispatchService _dispatchService;
    private readonly ListFieldViewModel _parentList;

    public AddNewItemViewModel(IUiDispatchService dispatchService, ListFieldViewModel parentList)
    {
        _dispatchService = dispatchService;
        _parentList = parentList;

        AddNewCommand = _parentList.AddNewCommand;
        // The label is copied once here, not re-read later.
        AddNewItemLabel = _parentList.AddNewItemLabel;
        IsVisible = _parentList.IsEditable;
        // A fresh GUID for each instance, so rows for the same list still get distinct IDs.
        ID = Guid.NewGuid().ToString();
        parentList.RegisterPropertyChangeEvent(nameof(ListFieldViewModel.IsEditable), ParentIsEditableChanged);
    }

    public string ID { get; }
    public string AutomationId => "AddNewItem";
    public ActionCommand AddNewCommand { get; }
    public string AddNewItemLabel { get; }

    public bool IsVisible
    {
        get => _isVisible;
        set => SetProperty(ref _isVisible, value);
    }

    /// <summary>
    /// The row is never shown in read-only forms.
    /// </summary>
    public bool IsVisibleForReadOnly => false;

    private void ParentIsEditableChanged(object sender, PropertyChangedEventArgs e)
    {
        // Goes through the UI dispatcher and re-reads the parent's IsEditable when it runs, so the
        // latest value wins.
        _dispatchService.InvokeAsync(()=>IsVisible = _parentList.IsEditable);
    }

    public void Destroy()
    {
        _parentList.RemovePropertyChangeEvent(nameof(ListFieldViewModel.IsEditable), ParentIsEditableChanged);
    }
}
