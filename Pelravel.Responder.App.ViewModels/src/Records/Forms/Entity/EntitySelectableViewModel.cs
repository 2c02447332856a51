/*
 * Wraps a form node as a selectable item, taking its title from the node. When the node is an
 * entity source, it also exposes that node's entity data and master entity. Any other node still
 * gets a title, but both entity accessors then return null.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Entity;

public class EntitySelectableViewModel : SelectableViewModel
{
    private readonly IEntitySource _entitySource;

    public EntitySelectableViewModel(INode node, bool isSelected = false) : base(GenerateTitle(node), isSelected)
    {
        _entitySource = node as IEntitySource;
    }

    public MasterEntity? MasterEntity => _entitySource?.GetMasterEntity();

    public IEntityData GetEntityData() => _entitySource?.GetEntityData();

    /// <summary>
    /// The first matching arm wins, so list items and record fields are tested before the general
    /// field case. Those two use a non-blank Title and otherwise fall back to Label. Other fields
    /// use Label, and any other node uses Name.
    /// </summary>
    private static string GenerateTitle(INode node)
    {
        return node switch
        {
            IListFieldItem listFieldItem => !string.IsNullOrWhiteSpace(listFieldItem.Title?.Value) ? listFieldItem.Title.Value : listFieldItem.Label.Value,
            IRecordField recordField => !string.IsNullOrWhiteSpace(recordField.Title?.Value) ? recordField.Title.Value : recordField.Label.Value,
            IField field => field.Label.Value,
            _ => node.Name
        };
    }
}
