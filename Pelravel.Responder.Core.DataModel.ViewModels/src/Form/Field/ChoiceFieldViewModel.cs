namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    using System.Linq;
    using Configuration.Models.Shared.CodeTable;
    using DataModel.Validation;
    using Services.Form.Field;
    using Data;
    using Infrastructure.Util.Extensions;

    /// <summary>
    /// A view model representing the <see cref="IChoiceField"/>.
    /// </summary>
    public class ChoiceFieldViewModel :
        BaseChoiceFieldViewModel<IChoiceField>
    {
        private ChoiceFieldVariant _variant;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChoiceFieldViewModel"/> class.
        /// </summary>
        /// <param name="choiceField">The field service associated with this this viewmodel.</param>
        /// <param name="parentViewModel">The parent viewmodel.</param>
        /// <param name="formViewModelContext">The form context.</param>
        public ChoiceFieldViewModel(
            IChoiceField choiceField,
            ICompositeNodeViewModel parentViewModel,
            IFormViewModelContext formViewModelContext)
            : base(choiceField, parentViewModel, formViewModelContext)
        {
        }

        /// <summary>
        /// Gets the variant info used to setup the UI view.
        /// </summary>
        public ChoiceFieldVariant Variant
        {
            get => _variant;
            private set => SetProperty(ref _variant, value);
        }

        /// <inheritdoc />
        protected override void LoadFromModel()
        {
            base.LoadFromModel();
            UpdateSelectedCode();
        }

        /// <inheritdoc />
        protected override void GenerateCodes()
        {
            UnHookCodes();
            base.GenerateCodes();
            Variant = CodesCollectionView.Count.CalculateChoiceFieldVariant(Codes);
            HookCodes();
        }

        #region Update Code Selection

        /// <summary>
        /// Updates the selected codes in <see cref="BaseCodeFieldViewModel{TValue,TField}.Codes"/>
        /// based on <see cref="BasePrimitiveFieldViewModel{TValue,TField}.Value"/>.
        /// </summary>
        private void UpdateSelectedCode()
        {
            if (Variant != ChoiceFieldVariant.Multiple)
            {
                Codes?.FirstOrDefault(x => x.IsSelected.GetValueOrDefault())?.SetIsSelectedWithoutRaiseToModel(false);
                Codes?.FirstOrDefault(x => Equals(x.Code, Value))?.SetIsSelectedWithoutRaiseToModel(true);
            }
        }

        /// <summary>
        /// Unhooks the events on the Codes if this is not a multiple choice field.
        /// </summary>
        private void UnHookCodes()
        {
            if (Variant != ChoiceFieldVariant.Multiple)
            {
                Codes?.ForEach(UnHookCode);
            }
        }

        /// <summary>
        /// Hooks the events on the Codes if this is not a multiple choice field.
        /// </summary>
        private void HookCodes()
        {
            if (Variant != ChoiceFieldVariant.Multiple)
            {
                Codes?.ForEach(HookCode);
            }
        }

        private void UnHookCode(CodeViewModel code)
        {
            code.IsSelectedChanged -= CodeOnIsSelectedChanged;
        }

        private void HookCode(CodeViewModel code)
        {
            code.SetIsSelectedWithoutRaiseToModel(Equals(code.Code, Value));
            code.IsSelectedChanged += CodeOnIsSelectedChanged;
        }

        private void CodeOnIsSelectedChanged(object sender, CodeViewModel code)
        {
            //// NOTE: we only want checked codes to set the value in the model.        
            if (code.IsSelected.GetValueOrDefault())
            {
                Value = code.Code;
            }
            else
            {
                if (Equals(Value, code.Code))
                {
                    Value = null;
                }
            }
        }
        #endregion

        /// <inheritdoc />
        public override void Destroy()
        {
            UnHookCodes();
            base.Destroy();
        }
    }
}
