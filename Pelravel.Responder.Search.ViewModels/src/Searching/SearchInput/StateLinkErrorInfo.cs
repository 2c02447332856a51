/*
 * Turns a visibility flag into a form issue. Setting IsErrorVisible to true stores a
 * required-incomplete issue carrying the state link error message; setting it to false drops the
 * issue. The stored issue is displayed only while MagicMode is open. Otherwise displayed issues
 * are cleared and nothing new is shown.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Infrastructure.Util.Text;
using System.Collections.Generic;
using Resources = Pelravel.Responder.Search.ViewModels.Properties.Resources;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchInput
{
    public class StateLinkErrorInfo : BaseDataErrorViewModel
    {
        private IIssue? _currentIssue;
        private bool _isErrorVisible;

        public StateLinkErrorInfo(IFormViewModelContext formContext) : base(formContext)
        {

        }

        public bool IsErrorVisible
        {
            get => _isErrorVisible;
            set
            {
                if (SetProperty(ref _isErrorVisible, value))
                {
                    // Runs only on an actual change, so setting the same value twice does not
                    // rebuild or clear the issue.
                    OnIsErrorVisibleChanged();
                }
            }
        }

        private void OnIsErrorVisibleChanged()
        {
            if (IsErrorVisible)
                SetError(Resources.Search_StateLinkError);
            else
            {
                ClearError();
            }
        }

        /// <summary>
        /// Resetting re-applies the stored issue rather than dropping it, so a set error reappears
        /// whenever the base class resets.
        /// </summary>
        protected override void ResetError() => ShowError();

        private void SetError(string errorMessage)
        {
            _currentIssue = Issue.RequiredIncomplete(new StaticDynamicLabel(errorMessage));
            ShowError();
        }

        private void ShowError()
        {
            // Clearing first means each call replaces what is shown with at most the one stored
            // issue.
            ClearIssues();

            if (_currentIssue != null)
            {
                var magicMode = MagicMode;

                // The property pattern also fails when MagicMode is null, so in that case nothing
                // is shown.
                if (magicMode is { IsOpen: true })
                {
                    var issues = new List<IIssue> { _currentIssue };
                    ShowIssues(issues);
                }
            }
        }

        private void ClearError()
        {
            // The stored issue is dropped, so a later ResetError shows nothing.
            _currentIssue = null;
            ClearIssues();
        }
    }
}
