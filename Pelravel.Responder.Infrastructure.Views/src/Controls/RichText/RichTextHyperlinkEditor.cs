/*
 * View model behind a link dialog, built from the current selection. It either edits the hyperlink
 * found there or prepares to wrap the selected text in a new one. Uri and Label are edited through
 * binding, and each change re-evaluates both commands. ApplyCommand hands this editor to the
 * callback supplied by the caller. ApplyToHyperlink rewrites the range's text and creates a
 * Hyperlink over it.
 */
using System;
using System.Windows.Documents;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System.Runtime.CompilerServices;

namespace Pelravel.Responder.Infrastructure.Views.Controls.RichText
{
	public class RichTextHyperlinkEditor : BaseViewModel
	{
		private string _uri;
		private bool _hasUriError;
		private string _label;
		private ActionCommandBase _applyCommand;
		private ActionCommandBase _navigateUriCommand;
		private readonly Action<RichTextHyperlinkEditor> _applyAction;

		public RichTextHyperlinkEditor(TextRange textRange, Action<RichTextHyperlinkEditor> applyAction)
		{
			var hyperlink = textRange.GetHyperlinkInRange();

			_applyAction = applyAction;
			if (hyperlink != null)
			{
				Hyperlink = hyperlink;
				Uri = hyperlink.NavigateUri?.ToString() ?? string.Empty;

				// The range covers the whole existing link, so editing replaces all of it, not
				// just the selected part.
				TextRange = new TextRange(hyperlink.ElementStart, hyperlink.ElementEnd);
				Label = TextRange.GetTextExact();
			}
			else
			{
				Hyperlink = null;
				Uri = string.Empty;

				// With no link present, the selection is limited to one paragraph before its text
				// becomes the label.
				TextRange = textRange.CoerceToSingleParagraph();
				Label = TextRange.GetTextExact();
			}
		}

		public TextRange TextRange { get; }

		public Hyperlink Hyperlink { get; private set; }

		public string Uri
		{
			get => _uri;
			set => SetAndRaise(ref _uri, value);
		}

		public string Label
		{
			get => _label;
			set => SetAndRaise(ref _label, value);
		}

		public bool HasUriError
		{
			get => _hasUriError;
			private set => SetProperty(ref _hasUriError, value);
		}

		public ICommand ApplyCommand => _applyCommand ??= new ActionCommand(
			() => _applyAction?.Invoke(this),
			CanApply);

		public ICommand NavigateUriCommand => _navigateUriCommand ??= new ActionCommand(
			NavigateUri,
			CanNavigateUri);

		/// <summary>
		/// Hides the base SetAndRaise so that every changed value also refreshes CanExecute, which
		/// enables Apply once Uri and Label are both non-blank.
		/// </summary>
		protected new bool SetAndRaise<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
		{
			if (SetProperty(ref storage, value, propertyName))
			{
				_applyCommand?.RaiseCanExecuteChanged();
				_navigateUriCommand?.RaiseCanExecuteChanged();
			}

			return false;
		}

		private bool CanApply()
		{
			return !string.IsNullOrWhiteSpace(Uri) && !string.IsNullOrWhiteSpace(Label);
		}

		private bool CanNavigateUri()
		{
			return !string.IsNullOrWhiteSpace(Uri);
		}

		private void NavigateUri()
		{
			if (TryCreateUri(Uri, out var uri))
			{
				RichTextEditorExtensions.NavigateUri(uri);
				HasUriError = false;
			}
			else
			{
				HasUriError = true;
			}
		}

		public void ApplyToHyperlink()
		{
			try
			{
				HasUriError = false;

				if (TryCreateUri(Uri, out var uri))
				{
					// The text is replaced first so that the new Hyperlink spans the label just
					// written.
					TextRange.Text = Label;
					Hyperlink = new Hyperlink(TextRange.Start, TextRange.End) { NavigateUri = uri };
				}
				else
				{
					HasUriError = true;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		private bool TryCreateUri(string uriString, out Uri uri)
		{
			if (System.Uri.TryCreate(uriString, UriKind.Absolute, out uri))
			{
				return true;
			}

			if (uriString is not null &&
			    !uriString.StartsWith("http") &&
			    System.Uri.TryCreate("http://" + uriString, UriKind.Absolute, out uri))
			{
				return true;
			}

			return false;
		}
	}
}
