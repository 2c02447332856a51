using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Restrictions;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public abstract class BaseCodeFieldViewModel<TValue, TField> : BasePrimitiveFieldViewModel<TValue, TField>
    where TField : class, ICategorizedCodeField, IPrimitiveField<TValue>
{
    private ObservableCollection<CodeViewModel> _codes;
    private ICollectionView _collectionView;

    protected BaseCodeFieldViewModel(TField choiceField, ICompositeNodeViewModel parentViewModel,
        IFormViewModelContext formViewModelContext)
        : base(choiceField, parentViewModel, formViewModelContext)
    {
        choiceField.CodeBindingsChanged += ChoiceFieldOnCodeBindingsChanged;

        GenerateCodes();
    }

    public bool IsCategorized => Field.IsCategorized;

    public ICollectionView CodesCollectionView => _collectionView;

    public ObservableCollection<CodeViewModel> Codes
    {
        get => _codes;
        private set => SetProperty(ref _codes, value);
    }

    protected virtual IEnumerable<Code> GetCodes(TField choiceField)
    {
        return choiceField.Codes;
    }

    protected virtual void GenerateCodes()
    {
        var codes = GetCodes(Field);

        Codes?.Clear();
        Codes = codes != null
            ? new ObservableCollection<CodeViewModel>(
                codes.Select(x => ToCodeViewModel(x, Field)).Where(vm => vm != null).ToList())
            : new ObservableCollection<CodeViewModel>();

        UpdateCollectionView();
    }

    private void UpdateCollectionView()
    {
        _collectionView?.Destroy();

        _collectionView = Context.CollectionViewManager.GetDefaultView(Codes);
        _collectionView.Filter = o => FilterCode((CodeViewModel) o);
        if (IsCategorized)
        {
            var categoryGroup = new PropertyGroupDescription("Group");
            _collectionView.GroupDescriptions.Add(categoryGroup);
        }
    }

    private void ChoiceFieldOnCodeBindingsChanged(object sender, EventArgs e)
    {
        // Due to the way the DataDrivenChoiceField gets built, only dispatch the update
        Context.UiDispatchService.InvokeAsync(DispatchCodeBindingChanged);
    }

    /// <summary>
    /// This is split out so that derived classes can override the fetching of the codes that are used,
    /// but still be able to react to changes that result in new codes being available.
    /// </summary>
    protected virtual void DispatchCodeBindingChanged()
    {
        // first update all the strings
        Codes.ForEach(x => { x.SetStrings(); });

        // then refresh the collection view, which will reapply the sort and grouping, without blowing out the current selection
        // the group headings should be fully updated to reflect the new strings, and the items themselves will trip a NPC event with the new strings

        _collectionView?.Refresh();
    }

    private bool FilterCode(CodeViewModel codeViewModel)
    {
        var matchesRestrictions = true;

        var restrictions = Field.Restrictions;
        if (restrictions != null && restrictions.Count > 0 && !string.IsNullOrEmpty(Field.RestrictionProperty))
        {
            var restrictionOperator = Field.RestrictionOperator;

            var codeValue = codeViewModel.Code.GetCodeProperty(Field.RestrictionProperty);
            bool contains = Field.Restrictions.Contains(codeValue);

            matchesRestrictions =
                (restrictionOperator == ChoiceRestrictionOperator.Include && contains) ||
                (restrictionOperator == ChoiceRestrictionOperator.Exclude && !contains);
        }

        return codeViewModel.IsValid && matchesRestrictions;
    }

    public override void Destroy()
    {
        // This will destroy the validation evaluation and call Validation Cleanup.
        base.Destroy();

        _codes?.Clear();
        _collectionView?.Destroy();
        Field.CodeBindingsChanged -= ChoiceFieldOnCodeBindingsChanged;
    }

    protected abstract CodeViewModel ToCodeViewModel(Code code, TField field);
}
