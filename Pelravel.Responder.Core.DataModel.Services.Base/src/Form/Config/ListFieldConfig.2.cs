/*
 * Configures a list field as a composite config. It adds an item label, list data and entity
 * bindings, a master entity, an at-least-one-item behaviour, and a factory that builds each item's
 * config.
 */
using System;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config
{
    public class ListFieldConfig : CompositeFieldConfig, Contract.Config.IListFieldConfig
    {
        public ListFieldConfig()
        {

        }

        public IDynamicLabel ItemLabel { get; set; }
        /// <summary>
        /// Write-only shortcut that wraps the text in a StaticDynamicLabel and replaces any item
        /// label set before.
        /// </summary>
        public string StaticItemLabel
        { set => ItemLabel = new StaticDynamicLabel(value); }

        public IListBinding DataBinding { get; set; }
        public IListBinding EntityBinding { get; set; }

        public Func<Contract.Config.IListItemFieldConfig> ItemConfigFactory { get; set; }
        /// <summary>
        /// Calls the factory again each time, so repeated calls return whatever the factory yields;
        /// if ItemConfigFactory is null, this throws NullReferenceException.
        /// </summary>
        public Contract.Config.IListItemFieldConfig CreateItemConfig() => ItemConfigFactory();

        public MasterEntity? MasterEntity { get; set; }
        public IBehaviour<IInternalListField> AtLeastOneListItemBehaviour { get; set; }

        public override void Dispose()
        {
            // The base disposal runs first, covering the label, mode behaviour and validators;
            // then the item label and the list behaviour are disposed.
            base.Dispose();
            ((IDisposable)ItemLabel)?.Dispose();
            AtLeastOneListItemBehaviour?.Dispose();
        }
    }
}
