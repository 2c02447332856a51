/*
 * Builds validation issues for form nodes through static factories that fix each issue's source
 * and, except in SpecRule, its severity. Stages arrive either as a list, which the first
 * constructor merges with CombineCompletenessStages, or as one combined flag value, which the
 * second constructor stores as given. Ordering and equality compare message text rather than label
 * objects. BlocksStage tests a stage against the stored flags, and disposing an issue disposes its
 * message, if any.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;

public static class IssueExtensions
{
    /// <summary>
    /// HasFlag is true only when every bit of the given stage is set in BlockedStages, so passing a
    /// combined value asks whether all of those stages are blocked.
    /// </summary>
    public static bool BlocksStage(this IIssue issue, CompletenessStage stage)
    {
        return issue.BlockedStages.HasFlag(stage);
    }
}

public class Issue : IIssue
{
    /// <summary>
    /// Unrepresentable, InvalidForType and ClientRule all produce Information issues that block no
    /// stage.
    /// </summary>
    public static Issue Unrepresentable(IDynamicLabel msg)
    {
        return new Issue(msg, ValidationSeverity.Information, IssueSource.UnrepresentableForType);
    }

    public static Issue InvalidForType(IDynamicLabel msg)
    {
        return new Issue(msg, ValidationSeverity.Information, IssueSource.FieldTypeRestriction);
    }

    /// <summary>
    /// This is the only factory that lets the caller choose the severity; a null list reaches the
    /// list constructor unchanged.
    /// </summary>
    public static Issue SpecRule(IDynamicLabel msg, ValidationSeverity severity, IEnumerable<CompletenessStage> blockedStages = null)
    {
        return new Issue(msg, severity, IssueSource.ValidationRule, blockedStages);
    }

    public static Issue ClientRule(IDynamicLabel msg)
    {
        return new Issue(msg, ValidationSeverity.Information, IssueSource.ValidationRule);
    }

    /// <summary>
    /// Because the argument is a single CompletenessStage, this call binds to the second
    /// constructor, so the value is stored without combining; these issues carry Error severity.
    /// </summary>
    public static Issue RequiredIncomplete(IDynamicLabel msg, CompletenessStage blockedStages = CompletenessStage.None)
    {
        return new Issue(msg, ValidationSeverity.Error, IssueSource.IncompleteRequiredValue, blockedStages);
    }

    private Issue(IDynamicLabel message, ValidationSeverity severity, IssueSource source,
        IEnumerable<CompletenessStage> blockedStages = null)
    {
        Message = message;
        Severity = severity;
        Source = source;
        BlockedStages = blockedStages.CombineCompletenessStages();
    }

    private Issue(IDynamicLabel message, ValidationSeverity severity, IssueSource source,
        CompletenessStage blockedStages)
    {
        Message = message;
        Severity = severity;
        Source = source;
        BlockedStages = blockedStages;
    }

    public IDynamicLabel Message { get; }

    public ValidationSeverity Severity { get; }

    public IssueSource Source { get; }

    public CompletenessStage BlockedStages { get; }

    /// <summary>
    /// Orders by severity, then source, then blocked stages by enum value, then message text
    /// ordinally; a null other sorts first, so this returns 1.
    /// </summary>
    public int CompareTo(IIssue other)
    {
        if (ReferenceEquals(this, other)) return 0;
        if (other is null) return 1;
        var severityComparison = Severity.CompareTo(other.Severity);
        if (severityComparison != 0) return severityComparison;
        var sourceComparison = Source.CompareTo(other.Source);
        if (sourceComparison != 0) return sourceComparison;
        var blockedStagesComparison = BlockedStages.CompareTo(other.BlockedStages);
        if (blockedStagesComparison != 0) return blockedStagesComparison;
        return string.Compare(Message?.Value, other.Message?.Value, StringComparison.Ordinal);
    }

    protected bool Equals(Issue other)
    {
        // Strings are compared by value here, so two different labels with the same text, or two
        // missing messages, count as equal.
        return Equals(Message?.Value, other.Message?.Value)
            && Severity == other.Severity
            && Source == other.Source
            && BlockedStages == other.BlockedStages;
    }

    public override bool Equals(object obj)
    {
        if (obj is null) return false;
        if (ReferenceEquals(this, obj)) return true;
        // Requires the exact same runtime type, so a derived instance never equals a base Issue.
        if (obj.GetType() != this.GetType()) return false;
        return Equals((Issue)obj);
    }

    public override int GetHashCode()
    {
        // Hashes the same four fields that Equals compares, so equal issues get equal hashes.
        return HashCode.Combine(Message?.Value, (int)Severity, (int)Source, (int)BlockedStages);
    }

    public void Dispose()
    {
        Message?.Dispose();
    }
}
