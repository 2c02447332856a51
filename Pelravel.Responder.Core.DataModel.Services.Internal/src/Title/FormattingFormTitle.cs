/*
 * Wraps another label and applies a formatting function on every read of Value, so the formatted
 * text is never cached. Dispose leaves the wrapped label untouched.
 */
using Pelravel.Responder.Infrastructure.Util.Text;

using System;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Title
{
	public class FormattingFormTitle : IDynamicLabel
	{
		private readonly Func<string,string> _formatter;
		private readonly IDynamicLabel _formTitle;

		/// <summary>
		/// Handlers are attached to the inner label, so events arrive with that label as sender and
		/// not this wrapper.
		/// </summary>
		public event EventHandler ValueChanged
		{
			add
			{
				_formTitle.ValueChanged += value;
			}
			remove
			{
				_formTitle.ValueChanged -= value;
			}
		}

		public string Value
		{
			get { return _formatter(_formTitle.Value); }
		}

		public FormattingFormTitle(Func<string,string> formatter, IDynamicLabel formTitle)
		{
			_formatter = formatter;
			_formTitle = formTitle;
		}

		public void Dispose()
		{
		}
	}
}
