using System;
using System.Linq;
using System.Collections.ObjectModel;
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;
using Pelravel.Responder.Infrastructure.Util;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public abstract class BaseListItemChoiceFieldViewModel<TValue, TField> : BasePrimitiveFieldViewModel<TValue, TField>
    where TField : IListItemChoiceFieldShared, IPrimitiveField<TValue>
{
    private ObservableCollection<ListItemChoiceViewModel> _codes;
    private ICollectionView _codeCollectionView;

    protected BaseListItemChoiceFieldViewModel(TField primitiveField, ICompositeNodeViewModel parentViewModel,
        IFormViewModelContext formViewModelContext)
        : base(primitiveField, parentViewModel, formViewModelContext)
    {
        Field.ListItemChoicesChanged += OnListItemChoicesChanged;
    }

    /// <summary>
    /// The selection collection in the table field.
    /// </summary>
    public ObservableCollection<ListItemChoiceViewModel> Codes
    {
        get
        {
            EnsureCodesInitialized();
            return _codes;
        }
        private set => SetProperty(ref _codes, value);
    }

    private void OnListItemChoicesChanged(object sender, EventArgs e)
    {
        Context.UiDispatchService.InvokeAsync(GenerateCodes);
    }

    private void EnsureCodesInitialized()
    {
        // The flat-list is data driven, and requires item generation when the fields are configured.
        // Due to the generation being async, we need to wait until Codes are actually requested so that any structural changes in the data tree
        // have a chance to complete prior to generating the SelectedItemChoices and code items.
        // This also addresses the issue of having the SelectedItemChoices updated prior to subscription to the ListItemChoicesChanged events.
        if (_codes == null)
        {
            _codes = new ObservableCollection<ListItemChoiceViewModel>();
            _codeCollectionView = Context.CollectionViewManager.GetDefaultView(_codes);
            _codeCollectionView.SortDescriptions.Add(new SortDescription("Label", SortDirection.Ascending));
            
            RaisePropertyChanged(nameof(Codes));

            GenerateCodes();
        }
    }

    protected virtual void GenerateCodes()
    {
        ResetCodes();
            
        Codes.AddRange(Field.ListItemChoices.Select(CreateChoiceViewModel));
    }

    private void ResetCodes()
    {
        Codes.ForEach(DestroyChoiceViewModel);
        Codes.Clear();
    }

    private ListItemChoiceViewModel CreateChoiceViewModel(IListItemChoiceValue choiceValue)
    {
        var vm = new ListItemChoiceViewModel(choiceValue);
        vm.ValidityChanged += ChoiceValueOnValidityChanged;
        vm.LabelChanged += ChoiceValueOnLabelChanged;
        return vm;
    }

    private void ChoiceValueOnValidityChanged(object sender, EventArgs e)
    {
        // Make sure to use the UI context
        Context.UiDispatchService.InvokeAsync(() => _codeCollectionView?.Refresh());
    }

    private void ChoiceValueOnLabelChanged(object sender, EventArgs e)
    {
        // Make sure to use the UI context
        Context.UiDispatchService.InvokeAsync(() =>
        {
            var vm = sender as ListItemChoiceViewModel;
            UpdateSelectedLabels(vm);
            _codeCollectionView?.Refresh();
        });
    }

    protected virtual void UpdateSelectedLabels(ListItemChoiceViewModel listItemChoiceViewModel)
    {
    }

    private void DestroyChoiceViewModel(ListItemChoiceViewModel vm)
    {
        vm.ValidityChanged -= ChoiceValueOnValidityChanged;
        vm.LabelChanged -= ChoiceValueOnLabelChanged;
        vm.Destroy();
    }

    public override void Destroy()
    {
        base.Destroy();

        ResetCodes();

        Field.ListItemChoicesChanged -= OnListItemChoicesChanged;

        _codeCollectionView?.Destroy();
    }
}
