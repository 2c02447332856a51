/*
 * Provides the add-new row that a list-section entry shows below its fields. It exposes the parent
 * list's add command and label, both copied once at construction, and it stays visible only while
 * the parent list is editable. A property-change subscription made in the constructor keeps
 * visibility in step, and Destroy must be called to remove it.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class AddNewItemViewModel : BaseViewModel, IFormContentViewModel
    {
        private readonly IUiDispatchService _dispatchService;
        private readonly IListFieldViewModel _parentList;
        private bool _isVisible;

        public AddNewItemViewModel(IUiDispatchService dispatchService, IListFieldViewModel parentList)
        {
            _dispatchService = dispatchService;
            _parentList = parentList;
            AddNewCommand = _parentList.AddNewCommand;
            AddNewItemLabel = _parentList.AddNewItemLabel;
            IsVisible = _parentList.IsEditable;
            // Each instance gets a new GUID, so every add-new row has a distinct ID even though
            // they all share the same constant AutomationId.
            ID = Guid.NewGuid().ToString();
            parentList.RegisterPropertyChangeEvent(nameof(IBaseFieldViewModel.IsEditable), ParentIsEditableChanged);
        }

        public string ID { get; }

        public string AutomationId => "AddNewItem";

        public ICommand AddNewCommand { get; }

        public string AddNewItemLabel { get; }

        public bool IsVisible { get => _isVisible; set => SetProperty(ref _isVisible, value); }

        public bool IsVisibleForReadOnly => false;

        private void ParentIsEditableChanged(object sender, PropertyChangedEventArgs e)
        {
            _dispatchService.InvokeAsync(() => IsVisible = _parentList.IsEditable);
        }

        public void Destroy()
        {
            _parentList.RemovePropertyChangeEvent(nameof(IBaseFieldViewModel.IsEditable), ParentIsEditableChanged);
        }
    }
}
