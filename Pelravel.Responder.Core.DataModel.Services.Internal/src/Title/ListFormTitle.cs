/*
 * Mirrors the title of the first entry in a list field. It re-points to the new first entry when
 * the list changes and forwards that entry's title changes as its own ValueChanged. Init must be
 * called before use, and Value is empty while the list has no first entry.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Infrastructure.Util.Text;

using System;
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Title
{
	public class ListFormTitle : IDynamicLabel
	{
		public event EventHandler ValueChanged;

		private IListField _listField;

		private IDynamicLabel _formTitle;

		public void Init(IListField listField)
		{
			_listField = listField;
			_listField.ValueChanged += ListContentsChanged;

			GenerateTitle();
		}

		public string Value => _formTitle?.Value ?? string.Empty;

		private void ListContentsChanged(object sender, EventArgs e)
		{
			GenerateTitleAndFire();
		}

		private void GenerateTitleAndFire()
		{
			GenerateTitle();

			ValueChanged?.Invoke(this, EventArgs.Empty);
		}

		private void FormTitleChanged(object sender, EventArgs e)
		{
			ValueChanged?.Invoke(this, EventArgs.Empty);
		}

		private void GenerateTitle()
		{
			if (_formTitle != null)
			{
				// Removes the handler from the old first entry's title, so an entry that is
				// removed or moved no longer raises events here.
				_formTitle.ValueChanged -= FormTitleChanged;
			}

			// An empty list and a null first entry are treated alike, and both leave Value as the
			// empty string.
			if (_listField.Contents.FirstOrDefault() != null)
			{
				_formTitle = _listField.Contents.First().Title;
				_formTitle.ValueChanged += FormTitleChanged;
			}
			else
			{
				_formTitle = null;
			}
		}

		public void Dispose()
		{
			if (_formTitle != null)
			{
				_formTitle.ValueChanged -= FormTitleChanged;
			}

			_listField.ValueChanged -= ListContentsChanged;
		}
	}
}
