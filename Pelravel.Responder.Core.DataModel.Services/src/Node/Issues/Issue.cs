/*
 * Represents one validation problem on a form node: its message, severity, origin, the
 * completeness stages it blocks, and whether it came from an online check and is stale. The static
 * factories are the only way to build one. Each factory fixes the source and usually the severity,
 * and picks a constructor by whether the stages arrive as a list or as one combined value. Issues
 * are compared and ordered by their message text rather than by label identity, and disposing an
 * issue disposes its message, if any.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;

public class Issue : IIssue
{
    /// <summary>
    /// Combines a list of stages into one value and delegates to the other constructor; factories
    /// that pass no stages reach this overload with a null list.
    /// </summary>
    private Issue(
        IDynamicLabel message,
        ValidationSeverity severity,
        IssueSource source,
        IEnumerable<CompletenessStage>? blockedStages = null,
        bool isOnline = false,
        bool isStale = false)
        : this(
            message,
            severity,
            source,
            blockedStages.CombineCompletenessStages(),
            isOnline,
            isStale)
    {
    }

    private Issue(
        IDynamicLabel message,
        ValidationSeverity severity,
        IssueSource source,
        CompletenessStage blockedStages,
        bool isOnline = false,
        bool isStale = false)
    {
        Message = message;
        Severity = severity;
        Source = source;
        BlockedStages = blockedStages;
        IsOnline = isOnline;
        IsStale = isStale;
    }

    // This exists mostly to reduce redundancy in the code since we can otherwise just use new(...) a bunch.
    public static Issue Unrepresentable(IDynamicLabel msg) => 
        new Issue(msg, ValidationSeverity.Error, IssueSource.UnrepresentableForType);

    public static Issue InvalidForType(IDynamicLabel msg) => 
        new Issue(msg, ValidationSeverity.Error, IssueSource.FieldTypeRestriction);

    /// <summary>
    /// This is the only factory that lets the caller choose the severity.
    /// </summary>
    public static Issue SpecRule(
        IDynamicLabel msg, 
        ValidationSeverity severity, 
        IEnumerable<CompletenessStage>? blockedStages = null)
        => new Issue(msg, severity, IssueSource.ValidationRule, blockedStages);

    public static Issue ClientRule(
        IDynamicLabel msg) 
        => new Issue(msg, ValidationSeverity.Error, IssueSource.ValidationRule);

    /// <summary>
    /// Online errors always block the Submit stage; the stale flag is stored as given and takes
    /// part in equality.
    /// </summary>
    public static Issue OnlineErrorRule(IDynamicLabel msg, bool isStale = false)
        => new Issue(
            msg,
            ValidationSeverity.Error,
            IssueSource.ValidationRule,
            blockedStages: CompletenessStage.Submit,
            isOnline: true,
            isStale: isStale);

    /// <summary>
    /// Works like OnlineErrorRule, but produces an information issue that blocks no stage.
    /// </summary>
    public static Issue OnlineWarningRule(IDynamicLabel msg, bool isStale = false)
        => new Issue(
            msg,
            ValidationSeverity.Information,
            IssueSource.ValidationRule,
            blockedStages: CompletenessStage.None,
            isOnline: true,
            isStale: isStale);

    /// <summary>
    /// Takes a single combined stage value, none by default, and uses the Incomplete severity.
    /// </summary>
    public static Issue RequiredIncomplete(
        IDynamicLabel msg,
        CompletenessStage blockedStages = CompletenessStage.None)
        => new Issue(msg, ValidationSeverity.Incomplete, IssueSource.IncompleteRequiredValue, blockedStages);

    public IDynamicLabel Message { get; }
    public ValidationSeverity Severity { get; }
    public IssueSource Source { get; }
    public bool IsOnline { get; }
    public bool IsStale { get; }
    public CompletenessStage BlockedStages { get; }

    /// <summary>
    /// Orders by severity, then source, then blocked stages by enum value, then message text
    /// compared ordinally; a null other sorts first, so this returns 1. For example, two Error
    /// issues with the same source and stages are ordered by their message text alone.
    /// </summary>
    public int CompareTo(IIssue? other)
    {
        if (ReferenceEquals(this, other))
            return 0;
        if (other is null)
            return 1;

        var severityComparison = Severity.CompareTo(other.Severity);
        if (severityComparison != 0)
            return severityComparison;

        var sourceComparison = Source.CompareTo(other.Source);
        if (sourceComparison != 0)
            return sourceComparison;

        var blockedStagesComparison = BlockedStages.CompareTo(other.BlockedStages);
        if (blockedStagesComparison != 0)
            return blockedStagesComparison;

        return string.Compare(Message?.Value, other.Message?.Value, StringComparison.Ordinal);
    }

    /// <summary>
    /// Message labels count as equal when their text matches, even if they are different objects.
    /// </summary>
    protected bool Equals(Issue other)
    {
        return Equals(Message?.Value, other.Message?.Value) 
            && Severity == other.Severity 
            && Source == other.Source 
            && BlockedStages == other.BlockedStages 
            && IsStale == other.IsStale;
    }

    public override bool Equals(object? obj)
    {
        if (obj is null)
            return false;
        if (ReferenceEquals(this, obj))
            return true;
        // Requires the exact same runtime type, so an instance of a derived type never equals a
        // base Issue.
        if (obj.GetType() != GetType())
            return false;
        return Equals((Issue)obj);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(Message?.Value, (int)Severity, (int)Source, (int)BlockedStages, IsStale);
    }

    public void Dispose()
    {
        Message?.Dispose();
    }
}
