/*
 * Base for composite fields whose sub-field view models are built on the first Init and then
 * initialised, committed and destroyed together.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form
{
    public abstract partial class FieldCollectionViewModel<TField> : BaseFieldViewModel<TField>, IFieldCollectionViewModel
    where TField : ICompositeField
    {
        protected FieldCollectionViewModel(TField field, ICompositeNodeViewModel parentVm, IFormViewModelContext formViewModelContext)
            : base(field, parentVm, formViewModelContext)
        {
        }

        public override void Init()
        {
            base.Init();
            // The ??= builds the sub-fields only once; a second Init reuses them but calls Init on
            // each of them again.
            Fields ??= CreateFields();
            Fields.ForEach(x => x.Init());
        }

        /// <summary>
        /// Uses the field's own ID, falling back to the base ID when the field has none.
        /// </summary>
        public override string ID => Field.ID ?? base.ID;

        public IList<IBaseFieldViewModel> Fields { get; private set; }

        public virtual IEnumerable<IFormContentViewModel> DisplayableContent => Fields;

        public override void CommitToModel()
        {
            // Committing is delegated wholly to the sub-fields, in list order.
            Fields.ForEach(x => x.CommitToModel());
        }

        public override void Destroy()
        {
            base.Destroy();
            // The null check covers Destroy before Init, when Fields is still unset.
            Fields?.ForEach(x => x.Destroy());
        }
    }
}
