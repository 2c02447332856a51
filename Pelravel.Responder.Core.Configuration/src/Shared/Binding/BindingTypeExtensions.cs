/*
 * Picks between a data binding and an entity binding according to a BindingType value.
 */
using System;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Binding
{
    public static class BindingTypeExtensions
    {
        public static T ChooseBinding<T>(this BindingType type, T dataBinding, T entityBinding) where T : IBinding
        {
            switch (type)
            {
                case BindingType.Data:
                    return dataBinding;
                case BindingType.Entity:
                    return entityBinding;
                default:
                    // Any other value, such as an undefined cast integer, throws instead of
                    // defaulting to either binding.
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
    }
}
