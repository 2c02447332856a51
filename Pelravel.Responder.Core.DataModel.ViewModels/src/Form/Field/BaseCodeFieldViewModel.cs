/*
 * Turns a code field's codes into CodeViewModels keyed by ResponderId and exposes them through a
 * filtered, optionally grouped collection view. Subclasses supply the conversion and may override
 * GetCodes to change the source list. The view hides invalid codes and shows restricted codes only
 * while they are selected, re-checking live when IsSelected changes. Code binding changes from the
 * field are run on the UI dispatcher, where every code refreshes its strings and the view is
 * refreshed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
	public abstract class BaseCodeFieldViewModel<TValue, TField> : BasePrimitiveFieldViewModel<TValue, TField>
		where TField : class, ICodeField, IPrimitiveField<TValue>
	{
		private KeyedObservableCollection<CodeViewModel> _codes;
		private ICollectionView _collectionView;

		protected BaseCodeFieldViewModel(TField choiceField,
			ILogger<BaseCodeFieldViewModel<TValue, TField>> logger,
			ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext) : base(choiceField, logger, parentViewModel, formViewModelContext)
		{
			// This handler is removed in Destroy.
			choiceField.CodeBindingsChanged += ChoiceFieldOnCodeBindingsChanged;
			// This virtual call runs during the base constructor, so ToCodeViewModel and GetCodes
			// overrides must not rely on anything a derived constructor body sets.
			GenerateCodes();
		}

		public bool IsCategorized => Field.IsCategorized;

		public ICollectionView CodesCollectionView => _collectionView;

		public KeyedObservableCollection<CodeViewModel> Codes
		{
			get => _codes;
			private set => SetProperty(ref _codes, value);
		}

		protected virtual IEnumerable<Code> GetCodes(TField choiceField) => choiceField.Codes;

		protected abstract CodeViewModel ToCodeViewModel(Code code, TField field);

		protected virtual void GenerateCodes()
		{
			var codes = GetCodes(Field);
			// The old collection is emptied before being replaced, so anything still bound to it
			// sees no codes.
			_codes?.Clear();
			Codes = new KeyedObservableCollection<CodeViewModel>(x => x.Code.Id);
			// Codes whose conversion returns null are dropped.
			Codes.AddRange(codes.ToNonNull().Select(x => ToCodeViewModel(x, Field)).Where(vm => vm != null));
			UpdateCollectionView();
		}

		private void UpdateCollectionView()
		{
			// A new view is needed because Codes is a new instance, and the old view is destroyed
			// first.
			_collectionView?.Destroy();
			_collectionView = Context.CollectionViewManager.GetDefaultView(Codes);
			_collectionView.Filter = o => FilterCode((CodeViewModel)o);
			// Live filtering on IsSelected makes a restricted code drop out as soon as it is
			// deselected, with no manual Refresh.
			_collectionView.LiveFilteringProperties.Add(nameof(CodeViewModel.IsSelected));
			_collectionView.IsLiveFiltering = true;
			if (IsCategorized)
			{
				var groupDescription = new PropertyGroupDescription(nameof(CodeViewModel.Group));
				_collectionView.GroupDescriptions.Add(groupDescription);
			}
		}

		private void ChoiceFieldOnCodeBindingsChanged(object sender, EventArgs e)
		{
			// The change is handled on the UI dispatcher because it updates bound code view models
			// and the view.
			Context.UiDispatchService.InvokeAsync(DispatchCodeBindingChanged);
		}

		protected virtual void DispatchCodeBindingChanged()
		{
			Codes.ForEach(x => x.SetStrings());
			// Refresh re-applies the filter and grouping to the updated strings.
			_collectionView?.Refresh();
		}

		private bool FilterCode(CodeViewModel codeViewModel)
		{
			if (!codeViewModel.IsValid)
			{
				return false;
			}
			if (Field.IsCodeRestricted(codeViewModel.Code))
			{
				// A restricted code is shown only while IsSelected is true; a null IsSelected
				// counts as not selected.
				return codeViewModel.IsSelected ?? false;
			}
			return true;
		}

		public override void Destroy()
		{
			base.Destroy();			
			_codes?.Clear();
			_collectionView?.Destroy();
			Field.CodeBindingsChanged -= ChoiceFieldOnCodeBindingsChanged;
		}
	}
}
