/*
 * Pairs a FormMode with the set of completeness stages a field blocks, and merges a parent's mode
 * with a child's into the mode that takes effect. The public constructor keeps blocked stages only
 * for Required mode and stores None for every other mode, while the private constructor keeps whatever
 * combined value it is given. The visibility and editing flags just delegate to the FormMode
 * extension methods.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Extensions;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Mode;

public readonly struct FieldMode(FormMode mode, IEnumerable<CompletenessStage>? blockedStages = null) : IEquatable<FieldMode>
{
    private readonly FormMode _mode = mode;
    private readonly CompletenessStage _blockedStages = mode == FormMode.Required 
                                                            ? blockedStages.CombineCompletenessStages() 
                                                            : CompletenessStage.None;

    /// <summary>
    /// Used only by CalculateEffectiveFieldMode, so the intersected stages survive even when the
    /// winning mode is not Required.
    /// </summary>
    private FieldMode(FormMode mode, CompletenessStage blockedStages)
        : this(mode)
    {
        _blockedStages = blockedStages;
    }

    public CompletenessStage BlockedStages => _blockedStages;

    /// <summary>
    /// Determines the effective mode for a field from the mode of its parent and its intrinsic mode. <br/>
    /// The more restrictive of the two modes wins. <br/>
    /// 
    /// <p/>
    /// Notes on combining stages: <br/>
    /// Blocked stages are intersected, so only stages blocked by both modes remain blocked.
    /// </summary>
    public static FieldMode CalculateEffectiveFieldMode(FieldMode parent, FieldMode intrinsic)
    {
        // The mode with the higher underlying enum value wins, so the outcome follows FormMode's
        // declaration order. For stages, an Optional parent built through the public constructor blocks
        // nothing, so combining it with a Required child that blocks Submit leaves no stage blocked.
        int intrinsicMode = Math.Max((int)parent._mode, (int)intrinsic._mode);
        
        // Take the intersection of blocked stages.
        var intersectedBlockedStages = parent._blockedStages & intrinsic._blockedStages;
        
        return new FieldMode((FormMode)intrinsicMode, intersectedBlockedStages);
    }

    /// <summary>
    /// Determines the effective mode for a list item: an editable or read-only parent defers to the item's intrinsic mode,
    /// any other parent mode is taken as it is.
    /// </summary>
    public static FieldMode CalculateEffectiveListItemMode(FieldMode parent, FieldMode intrinsic)
        => parent._mode is FormMode.Required or FormMode.Optional ? intrinsic : parent;

    public bool IsVisible => _mode.IsVisible();
    public bool IsEditable => _mode.IsEditable();
    public bool IsRequired => _mode.IsRequired();
    public bool IsAvailable => _mode.IsAvailable();
    public bool IsRetained => _mode.IsRetained();

    /// <summary>
    /// With several flags passed in, this asks whether any one of them is blocked, not all of them.
    /// </summary>
    public bool BlocksAnyStage(CompletenessStage stages) => _blockedStages.HasAnyFlag(stages);

    /// <summary>
    /// Both the mode and the blocked stages must match, so two Required modes that block different
    /// stages are unequal.
    /// </summary>
    public bool Equals(FieldMode other)
    {
        return _mode == other._mode
            && _blockedStages == other._blockedStages;
    }

    public override bool Equals(object? obj) => obj is FieldMode other && Equals(other);

    public override int GetHashCode() => HashCode.Combine((int)_mode, (int)_blockedStages);

    public static bool operator ==(FieldMode left, FieldMode right) => left.Equals(right);
    public static bool operator !=(FieldMode left, FieldMode right) => !left.Equals(right);

    public override string ToString()
    {
        return $"{_mode}, blocks: {_blockedStages}";
    }
}
