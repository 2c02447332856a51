/*
 * Immutable pairing of a form spec with one master entity it captures, the item label, the path to
 * that entity's data and whether the path holds a list. FormName reads through to Spec, so on a
 * default-constructed value both FormName and ToString throw.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;

namespace Pelravel.Responder.Core.Configuration.Models.Shared;

public readonly struct EntityInfo
{
    public FormSpec Spec { get; }
    public string FormName => Spec.Name;
    public MasterEntity MasterEntity { get; }
    public string ItemLabel { get; }
    public string Path { get; }
    public bool IsList { get; }

    public EntityInfo(FormSpec spec, MasterEntity masterEntity, string itemLabel, string path, bool isList)
    {
        Spec = spec;
        MasterEntity = masterEntity;
        ItemLabel = itemLabel;
        Path = path;
        IsList = isList;
    }

    public override string ToString()
    {
        return FormName + " - " + ItemLabel;
    }
}
