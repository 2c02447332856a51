/*
 * Builds a form title by joining localized text, field display values and separators from a
 * ConcatenateTitleSpec. It rebuilds the title whenever the culture or any referenced field
 * changes. A list field contributes its own title in place of a display value and is watched
 * through that title's event. Each rebuild replaces Value and raises ValueChanged even when the
 * text is unchanged. Dispose removes the handlers that the constructor added.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Title;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Text;

using System;
using System.Collections.Generic;
using System.Linq;

using ListField = Pelravel.Responder.Core.DataModel.Services.Form.Field.IListField;
using PrimitiveField = Pelravel.Responder.Core.DataModel.Services.Form.Field.IPrimitiveField;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Title
{
	public class FormTitle : IDynamicLabel
	{
		private readonly ConcatenateTitleSpec _titleSpec;
		/// <summary>
		/// Keyed by component path. A null entry stands for a path that resolved to no field, and
		/// it is skipped both when hooking events and when building.
		/// </summary>
		private readonly IDictionary<string,IInternalField> _titleFields;
		private readonly ICultureService _cultureService;

		public event EventHandler ValueChanged;

		public string Value { get; private set; }

		public FormTitle(ConcatenateTitleSpec titleSpec, IDictionary<string,IInternalField> titleFields, ICultureService cultureService)
		{
			_titleSpec = titleSpec;
			_titleFields = titleFields;
			_cultureService = cultureService;

			_cultureService.CultureChanged += GenerateTitle;
			SetupFieldListeners();

			// The first build runs inside the constructor, so Value is set before any listener can
			// attach, and the event it raises has no subscribers yet.
			GenerateTitle();
		}

		private void SetupFieldListeners()
		{
			foreach (var field in _titleFields.Values.Where(x => x != null))
			{
				if (field is ListField listField)
				{
					listField.FormTitle.ValueChanged += GenerateTitle;
				}
				else
				{
					field.ValueChanged += GenerateTitle;
				}
			}
		}

		private void UnhookFieldListeners()
		{
			foreach (var field in _titleFields.Values.Where(x => x != null))
			{
				if (field is ListField listField)
				{
					listField.FormTitle.ValueChanged -= GenerateTitle;
				}
				else
				{
					field.ValueChanged -= GenerateTitle;
				}
			}
		}

		private void GenerateTitle(object sender, EventArgs e)
		{
			GenerateTitle();
		}

		private void GenerateTitle()
		{
			var display = "";
			// Holds the highest-priority separator seen since the last appended text. It is
			// written only when more text follows, so separators never lead or trail and a run of
			// them collapses to one.
			SeparatorTitleComponent trailingSeparator = null;

			void AppendText(string value)
			{
				if (!string.IsNullOrEmpty(value))
				{
					if (trailingSeparator != null)
					{
						// A pending separator is dropped when only whitespace has been written so
						// far, but it is still cleared.
						if (!string.IsNullOrWhiteSpace(display))
						{
							display += trailingSeparator.Value;
						}

						trailingSeparator = null;
					}

					display += value;
				}
			}

			foreach (var component in _titleSpec.Components)
			{
				switch (component)
				{
					// A field component adds nothing when its path has no field or when the field
					// is neither a list field nor a primitive field.
					case FieldValueTitleComponent fieldValueComponent when _titleFields.TryGetValue(fieldValueComponent.Path, out var titleField) && titleField != null:
						switch (titleField)
						{
							case ListField listField:
								AppendText(listField.FormTitle.Value);
								break;

							case PrimitiveField primitiveField:
								AppendText(primitiveField.ToDisplayValue());
								break;
						}
						break;

					case TextTitleComponent textComponent:
						AppendText(textComponent.LocalizedValue(_cultureService.GetCurrentCultureName()));
						break;

					case SeparatorTitleComponent titleSeparator:
						// Example: separators of priority 1, then 3, then 2 between two texts
						// leave only the priority-3 separator. With equal priorities the first one
						// is kept.
						if (trailingSeparator == null || titleSeparator.Priority > trailingSeparator.Priority)
						{
							trailingSeparator = titleSeparator;
						}
						break;
				}
			}

			Value = display;
			ValueChanged?.Invoke(this, EventArgs.Empty);
		}

		public void Dispose()
		{
			_cultureService.CultureChanged -= GenerateTitle;
			UnhookFieldListeners();
		}
	}
}
