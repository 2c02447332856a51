/*
 * Lists ways to keep overlapping map labels apart; Automatic is zero, the default.
 */
namespace Pelravel.Responder.Core.Mapping.ViewModels.Layers;

/// <summary> The strategy of deconflicting overlapping map labels. </summary>
public enum MapLabelDeconflictionStrategy
{
    Automatic = 0,

    Dynamic = 1,

    None = 2,

    Static = 3,

    DynamicNeverRemove = 4,
}
