/*
 * Checks the Issue factories and how issues compare. One test reads each factory's severity,
 * source, online and stale flags and blocked stages. The other shows three things: equality
 * depends on both the message text and the factory used, a HashSet keeps only one of two equal
 * issues, and sorting puts errors first, then incomplete issues, then information.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Infrastructure.Util.Text;
using Xunit;

namespace Pelravel.Responder.Tests.DataModel;

public class IssueTests
{
    private static StaticDynamicLabel Label(string text) => new(text);

    [Fact]
    public void Factories_GiveEachKindOfIssueItsSeverityAndBlockedStages()
    {
        var missing = Issue.RequiredIncomplete(Label("Name is required"), CompletenessStage.Submit);
        Assert.Equal((ValidationSeverity.Incomplete, IssueSource.IncompleteRequiredValue), (missing.Severity, missing.Source));
        Assert.True(missing.BlocksAnyStage(CompletenessStage.Submit));
        // The stage passed to RequiredIncomplete is the one it blocks, so Complete stays open.
        Assert.False(missing.BlocksAnyStage(CompletenessStage.Complete));

        var rejected = Issue.OnlineErrorRule(Label("Rejected by the server"));
        // An online error blocks just Submit, while the online warning below blocks nothing and
        // reports as Information.
        Assert.Equal((ValidationSeverity.Error, true, CompletenessStage.Submit), (rejected.Severity, rejected.IsOnline, rejected.BlockedStages));

        var advice = Issue.OnlineWarningRule(Label("Check the plate"), isStale: true);
        Assert.Equal((ValidationSeverity.Information, CompletenessStage.None, true), (advice.Severity, advice.BlockedStages, advice.IsStale));

        // A spec rule that names no stages blocks all of them.
        Assert.Equal(CompletenessStage.All, Issue.SpecRule(Label("Out of range"), ValidationSeverity.Error).BlockedStages);
    }

    [Fact]
    public void Issues_AreEqualByMessageText_AndSortErrorsBeforeIncompleteBeforeInformation()
    {
        Assert.Equal(Issue.ClientRule(Label("Invalid code")), Issue.ClientRule(Label("Invalid code")));
        Assert.NotEqual(Issue.ClientRule(Label("Invalid code")), Issue.InvalidForType(Label("Invalid code")));
        // Two equal issues collapse to one in the set, which needs their hash codes to agree as
        // well as Equals.
        Assert.Single(new HashSet<IIssue> { Issue.ClientRule(Label("Invalid code")), Issue.ClientRule(Label("Invalid code")) });

        var information = Issue.OnlineWarningRule(Label("a"));
        var incomplete = Issue.RequiredIncomplete(Label("b"));
        var error = Issue.ClientRule(Label("c"));
        var sorted = new List<IIssue> { information, incomplete, error };
        // List.Sort with no comparer uses the elements' own comparison, so IIssue must be
        // comparable; the starting order here is the reverse of the expected one.
        sorted.Sort();

        Assert.Equal([error, incomplete, information], sorted);
    }
}
