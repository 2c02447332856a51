/*
 * Two helpers for state link errors. StateLinkErrorFieldViewModel is an error row on the sign-in
 * form, shown or hidden only by toggling its visibility, and it starts hidden. StateLinkErrorInfo
 * keeps at most one required-incomplete issue at submit stage, which IsErrorVisible creates or
 * clears. It passes that issue to the issue display only while MagicMode exists and is open.
 */
using System.Collections.Generic;
using Pelravel.Responder.App.ViewModels.Search.Properties;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Infrastructure.Util.Text;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput
{
    public class StateLinkErrorFieldViewModel: BaseFieldViewModel
    {
        public StateLinkErrorFieldViewModel(
            ICompositeNodeViewModel parentVm,
            IFormViewModelContext formViewModelContext)
            : base(formViewModelContext.LoggerFactory.CreateLogger<StateLinkErrorFieldViewModel>(),
                parentVm, formViewModelContext)
        {
            // Starts hidden, so the error shows only after the owning form calls ShowError.
            Hide();
        }

        public override string Name => Resources.Search_StateLinkAuthError;
        public override string Label => Resources.Search_StateLinkAuthError;

        public void Show()
        {
            IsVisible = true;
        }

        public void Hide()
        {
            IsVisible = false;
        }

        public override void CommitToModel()
        {
            // nothing to commit
        }
    }

    public class StateLinkErrorInfo : BaseDataErrorViewModel
    {
        private IIssue _currentIssue;

        private bool _isErrorVisible;

        public StateLinkErrorInfo(IFormViewModelContext formContext) : base(formContext)
        {

        }

        public bool IsErrorVisible
        {
            get => _isErrorVisible;
            set
            {
                // Set and clear run only when the value actually changes, so assigning true twice
                // does not rebuild the issue.
                if (SetProperty(ref _isErrorVisible, value))
                    OnIsErrorVisibleChanged();
            }
        }

        private void OnIsErrorVisibleChanged()
        {
            if (IsErrorVisible)
                SetError(Resources.Search_StateLinkError);
            else
                ClearError();
        }

        /// <summary>
        /// A reset shows the current issue again rather than dropping it, so a visible error
        /// survives the base class resetting errors.
        /// </summary>
        protected override void ResetError()
        {
            ShowError();
        }

        private void SetError(string errorMessage)
        {
            // A new issue is built each time the error becomes visible, labelled with the fixed
            // error resource text.
            _currentIssue = Issue.RequiredIncomplete(new StaticDynamicLabel(errorMessage),
                CompletenessStage.Submit);
            ShowError();
        }

        private void ShowError()
        {
            // Existing issues are always cleared first, so at most one issue is shown, and none
            // when _currentIssue is null.
            ClearIssues();
            if (_currentIssue == null)
                return;
            var issues = new List<IIssue> { _currentIssue };
            // The issue is shown only when MagicMode is non-null and IsOpen; otherwise it stays
            // stored and appears on a later reset.
            if (MagicMode is { IsOpen: true })
                ShowIssues(issues);
        }

        private void ClearError()
        {
            _currentIssue = null;
            ClearIssues();
        }
    }
}
