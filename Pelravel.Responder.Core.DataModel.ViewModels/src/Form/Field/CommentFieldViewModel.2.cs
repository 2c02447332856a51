namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    using System;
    using System.Runtime.CompilerServices;
    using Services.Form.Field;
    using Services.Form.Value;

    /// <summary>
    /// Model backing a <see cref="IForm"/> CommentField
    /// </summary>
    public class CommentFieldViewModel : BasePrimitiveFieldViewModel<CommentValue?, ICommentField>
    {
        private string _comments;
        private bool _isPriority;
        private DateTimeOffset? _whenEntered;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentFieldViewModel"/> class.
        /// </summary>
        /// <param name="commentField">The comment field this instance is based on.</param>
        /// <param name="parentViewModel">The parent of this node.</param>
        /// <param name="formViewModelContext">The form context of this instance.</param>
        public CommentFieldViewModel(
            ICommentField commentField,
            ICompositeNodeViewModel parentViewModel,
            IFormViewModelContext formViewModelContext) :
            base(commentField, parentViewModel, formViewModelContext)
        {
        }

        /// <summary>
        /// Gets or sets the value of the property Comments.
        /// </summary>
        public string Comments
        {
            get => _comments;
            set => SetValueProperty(ref _comments, value);
        }

        /// <summary>
        /// Gets or sets the value of the property IsPriority.
        /// </summary>
        public bool IsPriority
        {
            get => _isPriority;
            set => SetValueProperty(ref _isPriority, value);
        }

        /// <summary>
        /// Gets the value of the property WhenEntered.
        /// </summary>
        public DateTimeOffset? WhenEntered
        {
            get => _whenEntered;
            private set => SetProperty(ref _whenEntered, value);
        }

        /// <summary>
        /// Sets the value of a value property.
        /// Internal properties may use this method to second guess the value being set.
        /// If a value is being stored set WhenEntered else clear it.
        /// </summary>
        /// <typeparam name="T">The type of the backing store.</typeparam>
        /// <param name="storage">The storage refernce.</param>
        /// <param name="value">The value to store.</param>
        /// <param name="propertyName">A property name.
        /// Optional.  If not specified it will gathered by the auto magic.</param>
        /// <returns>Whether the value changed.</returns>
        protected bool SetValueProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (SetProperty(ref storage, value, propertyName))
            {
                if (!string.IsNullOrEmpty(_comments))
                {
                    var when = WhenEntered ?? Context.TimeProvider.GetLocalNow();
                    WhenEntered = when;
                    Value = new CommentValue(_comments, _isPriority, when);
                }
                else
                {
                    WhenEntered = null;
                    Value = null;
                }

                return true;
            }

            return false;
        }

        /// <inheritdoc />
        protected override void LoadFromModel()
        {
            base.LoadFromModel();
            if (Value is CommentValue value)
            {
                SetProperty(ref _comments, value.Comments, nameof(Comments));
                SetProperty(ref _isPriority, value.IsPriority, nameof(IsPriority));
                SetProperty(ref _whenEntered, value.WhenEntered, nameof(WhenEntered));
            }
            else
            {
                SetProperty(ref _comments, default, nameof(Comments));
                SetProperty(ref _whenEntered, default, nameof(WhenEntered));
            }
        }
    }
}
