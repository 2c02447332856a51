/*
 * Provides a two-level base for form action buttons on the detail bar. The non-generic class
 * builds the command from the abstract Execute and CanExecute with logging scopes for the label
 * and form, and Initialize stores the form and navigation context. The generic class binds to an
 * IFormAction. Its Initialize must run before use, because it subscribes to the action's
 * StateChanged, which queues refreshes of CanExecute, IsVisible and DisplayType. Visibility is the
 * action's CanExecute, and Destroy unsubscribes.
 */
using Microsoft.Extensions.Logging;
using System;
using Pelravel.Responder.App.Services.Records.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Actions
{

    public abstract class BaseFormActionViewModel : MenuItemViewModel,
        IFormDetailBarActionViewModel,
        IParameterizedViewModel<IForm, INavigationContext>, IDestructible
    {
        private FormActionDisplayType _displayType;

        protected BaseFormActionViewModel(ILogger<BaseFormActionViewModel> logger,
            IUiContext context, string label, FormActionDisplayType displayType)
            : base(logger, context, label)
        {
            // Execute and CanExecute are bound as virtual calls, so the command always runs the
            // derived overrides.
            Command = CreateCommand(UserAction.RunFormAction_Click, Execute, CanExecute)
                .WithAdditionalScopes(s => s.AddProperty("formAction", Label).Form(Form));

            DisplayType = displayType;
        }

        public IForm Form { get; private set; }

        protected INavigationContext NavigationContext { get; private set; }

        /// <summary>
        /// Exposes the base's _uiContext to derived actions under a protected name.
        /// </summary>
        protected IUiContext Context => _uiContext;


        protected abstract bool CanExecute();
        protected abstract void Execute();

        /// <summary>
        /// Settable so the display type can change after construction, and SetProperty raises a
        /// change only when the value differs.
        /// </summary>
        public FormActionDisplayType DisplayType
        {
            get => _displayType;
            set => SetProperty(ref _displayType, value);
        }

        public void Initialize(IForm form, INavigationContext navigationContext)
        {
            Form = form;
            NavigationContext = navigationContext;
        }

        protected void Dispatch(Action action)
        {
            _uiContext.DispatchService.InvokeAsync(action);
        }

        /// <summary>
        /// Explicit interface implementation returning the same command instance.
        /// </summary>
        ActionCommandBase IFormDetailBarActionViewModel.Command => Command;
    }


    public abstract class BaseFormActionViewModel<T> : BaseFormActionViewModel,
        IParameterizedViewModel<IForm, T, INavigationContext> where T : IFormAction
    {
        private T _formAction;

        protected BaseFormActionViewModel(ILogger<BaseFormActionViewModel<T>> logger,
            IUiContext context, string label = "", FormActionDisplayType displayType = FormActionDisplayType.Secondary)
            : base(logger, context, label, displayType)
        {
        }

        public virtual void Initialize(IForm form, T formAction, INavigationContext navigationContext)
        {
            // set baseclasses members also
            Initialize(form, navigationContext);

            // The action is stored before subscribing, so FormAction and CanExecute are usable
            // when the first state change arrives.
            _formAction = formAction;

            _formAction.StateChanged += FormActionOnStateChanged;
        }

        protected void FormActionOnStateChanged(object sender, EventArgs e)
        {
            RaisePropertyChanges();
        }

        /// <summary>
        /// The three refreshes are queued together as one batch through the dispatch service.
        /// </summary>
        protected virtual void RaisePropertyChanges()
        {
            Dispatch(() =>
            {
                Command.RaiseCanExecuteChanged();
                RaisePropertyChanged(nameof(IsVisible));
                RaisePropertyChanged(nameof(DisplayType));
            });
        }

        public T FormAction => _formAction;

        /// <summary>
        /// An action that cannot execute is hidden as well as disabled, since both read the same
        /// CanExecute.
        /// </summary>
        public override bool IsVisible => CanExecute();

        /// <summary>
        /// Requires Initialize to have set _formAction before this is first evaluated.
        /// </summary>
        protected override bool CanExecute()
        {
            return _formAction.CanExecute();
        }

        public override void Destroy()
        {
            _formAction.StateChanged -= FormActionOnStateChanged;
        }
    }
}
