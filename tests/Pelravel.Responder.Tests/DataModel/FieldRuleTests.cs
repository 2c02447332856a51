/*
 * Opens the default offence form through the view-model host to check how field issues reach the
 * field view models, the section's nested counts and magic mode as values are typed, and maps each
 * RMS entity search state to its resource text.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Extensions;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using Xunit;

namespace Pelravel.Responder.Tests.DataModel;

/// <summary>The rules the field view models show a form's issues and searches by.</summary>
public class FieldRuleTests
{
    [Fact]
    public void Issues_show_on_their_field_count_in_their_section_and_magic_mode_walks_those_blocking_its_stage()
    {
        using var run = new DataModelViewModelTestHost();
        var (_, view) = run.OpenForm();
        var surname = view.Field<TextFieldViewModel>("surname");
        var age = view.Field<IntegerFieldViewModel>("age");
        // Reads the single section's nested counts as (errors, incomplete) each time it is called,
        // so it reflects the latest edit.
        var counts = () => (view.Fields.Single().ErrorInfo.NestedErrorCounts.Errors, view.Fields.Single().ErrorInfo.NestedErrorCounts.Incomplete);

        // A missing required value is shown by the field's required mark, not as an issue.
        Assert.Equal(IssueSource.IncompleteRequiredValue, Assert.Single(surname.Field.Issues!.EffectiveIssues).Source);
        Assert.Empty(surname.ErrorInfo.VisibleIssues);
        Assert.Equal("Give the age", Assert.Single(age.ErrorInfo.VisibleIssues).Label);
        // Both open issues, surname's missing value and age's, count as incomplete and neither as
        // an error.
        Assert.Equal((0, 2), counts());

        // Only the age's issue blocks the Complete stage in this spec, so magic mode counts one
        // issue and focuses on it.
        view.MagicMode.Open(CompletenessStage.Complete);
        Assert.Equal(1, view.MagicMode.NumIssues);
        Assert.Equal("Give the age", view.MagicMode.FocusedIssue?.Label);

        // 150 turns the age's issue into an error, while surname stays incomplete: (1, 1).
        age.Text = "150";
        Assert.Equal((1, 1), counts());
        // A valid age clears its issue from magic mode and from the counts; only surname's missing
        // value remains.
        age.Text = "30";
        Assert.Equal(0, view.MagicMode.NumIssues);
        Assert.Equal((0, 1), counts());
    }

    [Theory]
    [InlineData(EntitySearchState.None, null)]
    [InlineData(EntitySearchState.Searching, nameof(Resources.DataModel_RmsSearchSearching))]
    [InlineData(EntitySearchState.Linked, nameof(Resources.DataModel_RmsSearchLinked))]
    [InlineData(EntitySearchState.Dismissed, nameof(Resources.DataModel_RmsSearchDismissed))]
    [InlineData(EntitySearchState.Failed, nameof(Resources.DataModel_RmsSearchError))]
    public void An_entity_search_with_no_results_is_told_by_its_state(EntitySearchState state, string? text)
    {
        // For None no text is expected; otherwise the expected text is the resource string of that
        // name. The search results argument is null, so only the state decides.
        Assert.Equal(text == null ? null : Resources.ResourceManager.GetString(text), state.GenerateDisplayText(null, null!));
    }
}
