/*
 * Immutable pairing of a form spec with its master entity, item label, path and list flag.
 * FormName reads through to Spec.Name rather than storing a copy.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;

namespace Pelravel.Responder.Core.Configuration.Models.Shared;

public readonly struct EntityInfo(
    FormSpec spec,
    MasterEntity masterEntity,
    string itemLabel,
    string path,
    bool isList
    )
{
    public FormSpec Spec { get; } = spec;
    public string FormName => Spec.Name;
    public MasterEntity MasterEntity { get; } = masterEntity;
    public string ItemLabel { get; } = itemLabel;
    public string Path { get; } = path;
    public bool IsList { get; } = isList;

    /// <summary>
    /// Joins form name and item label, e.g. form "Arrest" with label "Suspect" gives "Arrest -
    /// Suspect".
    /// </summary>
    public override string ToString()
    {
        return FormName + " - " + ItemLabel;
    }
}
