/*
 * Keeps the code view models' ticks and the field's list of chosen codes in step. Loading from the
 * model clears every tick and re-marks the codes in SelectedCodes. Regenerating the codes
 * recomputes Variant. Unless the variant is Multiple, each code's IsSelectedChanged is then
 * hooked, so that a tick rewrites Value from all ticked codes. Hooks must be removed under the
 * same variant they were added with, so unhooking comes before regeneration and before Destroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class MultiselectChoiceFieldViewModel : BaseMultiSelectChoiceFieldViewModel<IMultiselectChoiceField>
{
    private ChoiceFieldVariant _variant;

    public MultiselectChoiceFieldViewModel(IMultiselectChoiceField multiChoiceField, ILogger<MultiselectChoiceFieldViewModel> logger, ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext)
        : base(multiChoiceField, logger, parentViewModel, formViewModelContext)
    {
    }

    protected override void LoadFromModel()
    {
        base.LoadFromModel();

        RunUpdateAction(() =>
        {
            // Every code is cleared first so that a code no longer in SelectedCodes does not stay
            // ticked. Matches are looked up by Id, and a selected code with no entry in
            // Codes is skipped.
            Codes?.ForEach(x => x.SetIsSelectedWithoutRaiseToModel(false));
            SelectedCodes.ForEach(x =>
            {
                if (Codes?.TryGetValue(x.Code.Id, out var code) ?? false)
                {
                    code.IsSelected = true;
                }
            });
        });
    }

    public ChoiceFieldVariant Variant
    {
        get => _variant;
        private set => SetProperty(ref _variant, value);
    }

    protected override void GenerateCodes()
    {
        this.UnHookCodes();
        base.GenerateCodes();

        // UnHookCodes above ran under the old Variant. Recomputing it only after base
        // regeneration, and before hooking, means the new codes are hooked under the new variant.
        Variant = Data.CodeExtensions.CalculateChoiceFieldVariant(this.CodesCollectionView.Count, Codes);
        this.HookCodes();
    }

    private void UnHookCodes()
    {
        if (_variant != ChoiceFieldVariant.Multiple)
        {
            Codes?.ForEach(this.UnHookCode);
        }
    }

    private void HookCodes()
    {
        if (_variant != ChoiceFieldVariant.Multiple)
        {
            Codes?.ForEach(this.HookCode);
        }
    }

    private void UnHookCode(CodeViewModel code)
    {
        code.IsSelectedChanged -= CodeOnIsSelectedChanged;
    }

    private void HookCode(CodeViewModel code)
    {
        // The tick is set from Value before the handler is attached, so this first sync cannot
        // reach CodeOnIsSelectedChanged and rewrite Value.
        code.SetIsSelectedWithoutRaiseToModel(this.ContainsCode(code.Code));
        code.IsSelectedChanged += CodeOnIsSelectedChanged;
    }

    private void CodeOnIsSelectedChanged(object _, CodeViewModel code)
    {
        // Rebuilds the whole list in Codes order, and a null IsSelected counts as unticked. With
        // codes A, B and C, where C and then A are ticked, Value becomes [A, C].
        this.Value = Codes.Where(x => x.IsSelected.GetValueOrDefault()).Select(x => x.Code).ToList();
    }

    private bool ContainsCode(Code code)
    {
        return this.Value?.Contains(code) ?? false;
    }

    public override void Destroy()
    {
        this.UnHookCodes();
        base.Destroy();
    }
}
