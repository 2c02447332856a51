/*
 * Base class for read-only field view models, which form a tree through Parent. Each instance gets
 * its own Id and a fixed background level. Its optional dynamic label is exposed as Label and
 * re-announced whenever the label's value changes. ReverseBackgroundLevel and
 * FindParentWithBackground choose a child's background from the nearest coloured ancestor, so
 * nested blocks alternate between Level1 and Level2.
 */
using System;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.Fields
{
    public abstract class BaseReadonlyFieldViewModel : BaseViewModel
    {
        protected readonly IUiContext UiContext;
        private readonly IDynamicLabel? _label;

        /// <summary>
        /// Convenience constructor that creates a field with no label and the default Level0
        /// background.
        /// </summary>
        protected BaseReadonlyFieldViewModel(
            IUiContext uiContext,
            BaseReadonlyFieldViewModel? parent)
            : this(uiContext, parent, null)
        {
        }

        protected BaseReadonlyFieldViewModel(
            IUiContext uiContext,
            BaseReadonlyFieldViewModel? parent,
            IDynamicLabel? label = null,
            ReadonlyFieldBackgroundLevel backgroundLevel = ReadonlyFieldBackgroundLevel.Level0)
        {
            UiContext = uiContext;
            _label = label;

            // A new GUID is made for every instance, so two view models built from the same field
            // never share an Id.
            Id = Guid.NewGuid().ToString();
            Parent = parent;
            BackgroundLevel = backgroundLevel;

            if (_label is not null)
            {
                _label.ValueChanged += LabelOnLabelChanged;
            }
        }

        public string Id { get; }

        public BaseReadonlyFieldViewModel? Parent { get; }

        public string? Label => _label?.Value;

        public ReadonlyFieldBackgroundLevel BackgroundLevel { get; }

        private void LabelOnLabelChanged(object? sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(Label));
        }

        /// <summary>
        /// Chooses a background for a new child. With no coloured ancestor the result is Level1. If
        /// the direct parent is itself coloured, the child copies the parent's level. If the direct
        /// parent is Level0, the nearest coloured ancestor decides: a Level1 ancestor gives Level2,
        /// and any other level gives Level1.
        /// </summary>
        public static ReadonlyFieldBackgroundLevel ReverseBackgroundLevel(BaseReadonlyFieldViewModel? parent)
        {
            var parentWithBackground = FindParentWithBackground(parent);

            if (parentWithBackground == null)
            {
                return ReadonlyFieldBackgroundLevel.Level1;
            }

            if (parentWithBackground.Equals(parent) && parent is not null)
            {
                return parent.BackgroundLevel;
            }

            if (parentWithBackground.BackgroundLevel != ReadonlyFieldBackgroundLevel.Level1)
            {
                return ReadonlyFieldBackgroundLevel.Level1;
            }

            return ReadonlyFieldBackgroundLevel.Level2;
        }

        /// <summary>
        /// Walks up the Parent chain recursively and returns the first node whose level isn't
        /// Level0, or null after passing the root.
        /// </summary>
        protected static BaseReadonlyFieldViewModel? FindParentWithBackground(BaseReadonlyFieldViewModel? parent)
        {
            if (parent is null)
            {
                return null;
            }

            return parent.BackgroundLevel != ReadonlyFieldBackgroundLevel.Level0
                ? parent
                : FindParentWithBackground(parent.Parent);
        }
    }
}
