/*
 * Base for wizard steps that list a subject's text fields and let the officer pick one. On each
 * navigation it asks the subclass for candidate fields, sorts them by display value, keeps only
 * text fields and wraps each in a TextFieldViewModel exposed as Fields. A pick is handed to the
 * subclass's ChooseField, leaving the step calls ResetField, and Destroy tears down the wrappers.
 * Subclasses must set up whatever GetFields reads before calling base.OnNavigatedTo.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Entity
{
    public abstract class BaseChooseTextFieldViewModel : BaseWizardItemViewModel
    {
        /// <summary>
        /// Handed to every field wrapper, so they share this step's form context.
        /// </summary>
        private readonly IFormViewModelContext _formViewModelContext;
        private ActionCommand<TextFieldViewModel> _chooseFieldCommand;
        private IReadOnlyList<TextFieldViewModel> _fields;
        private string _selectHint;
        private string _icon;

        protected BaseChooseTextFieldViewModel(ILogger<BaseChooseTextFieldViewModel> logger,
            IFormViewModelContext formViewModelContext) : base(logger, formViewModelContext.UiContext)
        {
            _formViewModelContext = formViewModelContext;
        }

        public override bool IsPublicFacing => true;

        public IReadOnlyList<TextFieldViewModel> Fields
        {
            get => _fields;
            private set => SetProperty(ref _fields, value);
        }

        public string SelectHint
        {
            get => _selectHint;
            protected set => SetProperty(ref _selectHint, value);
        }

        public string Icon
        {
            get => _icon;
            protected set => SetProperty(ref _icon, value);
        }

        /// <summary>
        /// Created on first access and then reused; its parameter is the field view model passed in
        /// by the view.
        /// </summary>
        public ActionCommand<TextFieldViewModel> ChooseFieldCommand =>
            _chooseFieldCommand ?? (_chooseFieldCommand = new ActionCommand<TextFieldViewModel>(ChooseField));

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);

            // Sorting happens before the OfType filter, so non-text fields are dropped after
            // ordering and the remaining ones keep their sorted order.
            Fields?.ForEach(x => x.Destroy());
            Fields = GetFields()
                .OrderBy(x => x.ToDisplayValue())
                .OfType<ITextField>()
                .Select(x => new TextFieldViewModel(x, NullLogger<TextFieldViewModel>.Instance,
                    null,
                    _formViewModelContext))
                .ToList();
        }

        public override void OnNavigatingFrom(IRegion region)
        {
            base.OnNavigatingFrom(region);
            // Leaving the step clears whatever the subclass stored for its choice.
            ResetField();
        }

        protected abstract void ChooseField(TextFieldViewModel field);

        protected abstract void ResetField();

        protected abstract IEnumerable<IPrimitiveField> GetFields();

        public override void Destroy()
        {
            base.Destroy();
            // Fields is still null if the step was never navigated to, hence the ?. here.
            Fields?.ForEach(x => x.Destroy());
        }
    }
}
