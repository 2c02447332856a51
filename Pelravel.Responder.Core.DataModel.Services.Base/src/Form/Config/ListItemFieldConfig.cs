/*
 * Config for a list item: a record composite config that implements IListItemFieldConfig and adds
 * no members.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config
{
    public class ListItemFieldConfig : RecordCompositeFieldConfig, IListItemFieldConfig
    {
        public ListItemFieldConfig()
        {

        }
    }
}
