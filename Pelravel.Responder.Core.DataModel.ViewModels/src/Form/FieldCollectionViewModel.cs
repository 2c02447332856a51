/*
 * Base for composite fields: it builds the child field view models once, then initialises, commits
 * and destroys each child in list order. DisplayableContent exposes that same list unless a
 * subclass overrides it.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form
{
    /// <summary>
    /// Basic field placeholder for <see cref="ICompositeField"/> without field list or script. If you need those, use <see cref="CompositeFieldViewModel"/>.
    /// </summary>
    public abstract partial class FieldCollectionViewModel<TField> : BaseFieldViewModel<TField>, IFieldCollectionViewModel where TField : ICompositeField
    {
        protected FieldCollectionViewModel(TField field, ILogger<FieldCollectionViewModel<TField>> logger, ICompositeNodeViewModel parentVm, IFormViewModelContext formViewModelContext) : base(field, logger, parentVm, formViewModelContext)
        {
        }

        public override void Init()
        {
            base.Init();

            // The ??= keeps children that already exist, so calling Init again only re-runs Init
            // on them rather than building a new set.
            Fields ??= CreateFields();
            
            Fields.ForEach(x => x.Init() );
        }

        /// <summary>
        /// If the composite field has no ID of its own, the base ID is used.
        /// </summary>
        public override string ID => Field.ID ?? base.ID;

        public IList<IBaseFieldViewModel> Fields { get; private set; }

        public virtual IEnumerable<IFormContentViewModel> DisplayableContent => Fields;

        /// <summary>
        /// One child view model per child field, in the field's order.
        /// </summary>
        protected virtual IList<IBaseFieldViewModel> CreateFields() => Field.Children.Select(bf).ToList();

        public override void CommitToModel()
        {
            // There is no null check here, unlike Destroy, so Init must have built Fields first;
            // the base commit is not called.
            Fields.ForEach(x => x.CommitToModel() );
        }
        
        public override void Destroy()
        {
            base.Destroy();
            // The null check lets Destroy run even when Init never built the children.
            Fields?.ForEach(x => x.Destroy());
        }

        #region legacy_code

        /// <summary>
        /// Builds a child view model for field x through the context's factory, with this
        /// collection as its parent.
        /// </summary>
        IBaseFieldViewModel bf(IField x)
        {
            return Context.FieldViewModelFactory.CreateViewModel(x, this, Context);
        }

        #endregion
    }
}
