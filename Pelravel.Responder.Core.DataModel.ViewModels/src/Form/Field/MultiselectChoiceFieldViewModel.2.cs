/*
 * Backs a multiselect choice field whose display variant is derived from the visible code count
 * and the codes. Unless the variant is Multiple, each code's IsSelected is seeded from the current
 * value. Any later selection change then rebuilds the value as the list of selected codes.
 * GenerateCodes unhooks using the previous variant, regenerates the codes, recomputes the variant
 * and hooks using the new one.
 */
using System;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class MultiselectChoiceFieldViewModel : BaseMultiSelectChoiceFieldViewModel<IMultiselectChoiceField>
{
    private ChoiceFieldVariant _variant;

    public MultiselectChoiceFieldViewModel(IMultiselectChoiceField multiChoiceField,
        ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext) : base(multiChoiceField,
        parentViewModel, formViewModelContext)
    {
    }

    public ChoiceFieldVariant Variant
    {
        get => _variant;
        private set => SetProperty(ref _variant, value);
    }

    protected override void GenerateCodes()
    {
        UnHookCodes();
        base.GenerateCodes();
        Variant = CodesCollectionView.Count.CalculateChoiceFieldVariant(Codes);
        HookCodes();
    }

    private void UnHookCodes()
    {
        if (_variant != ChoiceFieldVariant.Multiple)
        {
            Codes?.ForEach(UnHookCode);
        }
    }

    private void HookCodes()
    {
        if (_variant != ChoiceFieldVariant.Multiple)
        {
            Codes?.ForEach(HookCode);
        }
    }

    private void UnHookCode(CodeViewModel code)
    {
        code.IsSelectedChanged -= CodeOnIsSelectedChanged;
    }

    private void HookCode(CodeViewModel code)
    {
        // Seeds the selection without pushing it back to the model, so hooking does not itself
        // rewrite the value.
        code.SetIsSelectedWithoutRaiseToModel(ContainsCode(code.Code));
        code.IsSelectedChanged += CodeOnIsSelectedChanged;
    }

    private void CodeOnIsSelectedChanged(object sender, CodeViewModel code)
    {
        // A null IsSelected counts as not selected.
        Value = Codes.Where(x => x.IsSelected.GetValueOrDefault()).Select(x => x.Code).ToList();
    }

    private bool ContainsCode(CodeTable.Code code)
    {
        // A null value means no code is selected.
        return (Value != null) && Value.Contains(code);
    }

    public override void Destroy()
    {
        UnHookCodes();
        base.Destroy();
    }
}
