/*
 * Holds a field's form mode together with the completeness stages it blocks, and combines a
 * parent's mode with a field's own mode to get the effective one. Blocked stages are a flag set
 * and are kept only for Required modes.
 */
using System;
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Extensions;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Mode;

public readonly struct FieldMode : IEquatable<FieldMode>
{
    private readonly FormMode _mode;
    private readonly CompletenessStage _blockedStages;

    private FieldMode(FormMode mode, CompletenessStage blockedStages)
    {
        _mode = mode;
        _blockedStages = blockedStages;
    }

    public FieldMode(FormMode mode, IEnumerable<CompletenessStage> blockedStages = null)
    {
        _mode = mode;
        // Stages are merged into one flag value only for Required. Any other mode stores None, so
        // it blocks nothing through this constructor.
        _blockedStages = _mode == FormMode.Required ? blockedStages.CombineCompletenessStages() : CompletenessStage.None;
    }

    public CompletenessStage BlockedStages => _blockedStages;

    public static FieldMode CalculateEffectiveFieldMode(FieldMode parent, FieldMode intrinsic)
    {
        // The mode with the larger underlying enum number wins. The blocked flags are intersected,
        // so a stage stays blocked only if both sides block it.
        var mode = (FormMode)Math.Max((int)parent._mode, (int)intrinsic._mode);
        var blockedStages = parent._blockedStages & intrinsic._blockedStages;

        return new FieldMode(mode, blockedStages);
    }

    public static FieldMode CalculateEffectiveListItemMode(FieldMode parent, FieldMode intrinsic)
    {
        // A Required or Optional parent defers wholly to the item's own mode, blocked stages
        // included. Any other parent mode replaces it.
        return parent._mode switch
        {
            FormMode.Required or FormMode.Optional => intrinsic,
            _ => parent
        };
    }

    public bool IsVisible => _mode.IsVisible();

    public bool IsEditable => _mode.IsEditable();

    public bool IsRequired => _mode.IsRequired();

    public bool IsAvailable => _mode.IsAvailable();

    public bool IsRetained => _mode.IsRetained();
        
    public bool BlocksStage(CompletenessStage stage) => _blockedStages.HasFlag(stage);

    public bool Equals(FieldMode other) => _mode == other._mode && _blockedStages == other._blockedStages;

    public override bool Equals(object obj) => obj is FieldMode other && Equals(other);

    public override int GetHashCode() => HashCode.Combine((int)_mode, (int)_blockedStages);

    public static bool operator ==(FieldMode left, FieldMode right) => left.Equals(right);

    public static bool operator !=(FieldMode left, FieldMode right) => !left.Equals(right);

    public override string ToString() => $"{_mode}, blocks: {_blockedStages}";
}
