/*
 * Checks FieldMode: the flags each spec mode gives a field, how a section's mode and a field's
 * mode combine, including their blocked completeness stages, and how a list's mode combines with
 * its item's.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Xunit;

namespace Pelravel.Responder.Tests.DataModel;

public class FieldModeTests
{
    /// <summary>
    /// Going down the table, each mode clears one more flag. Optional drops required, ReadOnly
    /// drops editable and Hidden drops visible. ValueOnly keeps the value available but not
    /// retained, and Removed clears every flag.
    /// </summary>
    [Theory]
    [InlineData(FormMode.Required, true, true, true, true, true)]
    [InlineData(FormMode.Optional, false, true, true, true, true)]
    [InlineData(FormMode.ReadOnly, false, false, true, true, true)]
    [InlineData(FormMode.Hidden, false, false, false, true, true)]
    [InlineData(FormMode.ValueOnly, false, false, false, true, false)]
    [InlineData(FormMode.Removed, false, false, false, false, false)]
    public void EachSpecMode_GivesTheFieldItsFlags(
        FormMode mode, bool required, bool editable, bool visible, bool available, bool retained)
    {
        var fieldMode = new FieldMode(mode);

        Assert.Equal(
            (required, editable, visible, available, retained),
            (fieldMode.IsRequired, fieldMode.IsEditable, fieldMode.IsVisible, fieldMode.IsAvailable, fieldMode.IsRetained));
    }

    [Fact]
    public void EffectiveMode_TheMoreRestrictiveModeWins_AndOnlyStagesBlockedByBothStayBlocked()
    {
        // The section blocks the Complete and Submit stages; the field blocks only Submit.
        var section = new BlockingFormMode(FormMode.Required) { BlocksOnly = [CompletenessStage.Complete, CompletenessStage.Submit] }.ToFieldMode();
        var field = new BlockingFormMode(FormMode.Required) { BlocksOnly = [CompletenessStage.Submit] }.ToFieldMode();

        var effective = FieldMode.CalculateEffectiveFieldMode(section, field);
        Assert.True(effective.IsRequired);
        // The effective blocked stages are those blocked by both: {Complete, Submit} and {Submit}
        // give Submit.
        Assert.Equal(CompletenessStage.Submit, effective.BlockedStages);
        // BlocksAnyStage holds when any stage in the mask is blocked: Issue|Submit shares Submit,
        // and Complete alone shares nothing.
        Assert.True(effective.BlocksAnyStage(CompletenessStage.Issue | CompletenessStage.Submit));
        Assert.False(effective.BlocksAnyStage(CompletenessStage.Complete));

        // A required mode without blocksOnly blocks every stage; any other mode blocks none.
        Assert.Equal(CompletenessStage.All, new BlockingFormMode(FormMode.Required).ToFieldMode().BlockedStages);
        // Under a ReadOnly section, the required field becomes non-editable and blocks no stage,
        // but it stays visible.
        var underReadOnly = FieldMode.CalculateEffectiveFieldMode(new FieldMode(FormMode.ReadOnly), field);
        Assert.Equal((false, true, CompletenessStage.None), (underReadOnly.IsEditable, underReadOnly.IsVisible, underReadOnly.BlockedStages));
    }

    [Fact]
    public void ListItemMode_AnEditableListDefersToTheItem_AnyOtherListModeIsTaken()
    {
        var hiddenItem = new FieldMode(FormMode.Hidden);

        // An Optional list is editable, so the Hidden item's own mode is returned. A ReadOnly list
        // overrides even a Required item.
        Assert.Equal(hiddenItem, FieldMode.CalculateEffectiveListItemMode(new FieldMode(FormMode.Optional), hiddenItem));
        Assert.Equal(new FieldMode(FormMode.ReadOnly),
            FieldMode.CalculateEffectiveListItemMode(new FieldMode(FormMode.ReadOnly), new FieldMode(FormMode.Required)));
    }
}
