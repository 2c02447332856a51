/*
 * Combines a tri-state value over a sequence. It returns the shared true or false when every item
 * agrees, and null when any item is null, when two items disagree, or when the sequence is empty.
 * Example: true, true, false gives null.
 */
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.App.ViewModels.Cad.Mapping.Layers
{
   public static class IEnumerableExtensions
   {
      public static bool? GetIndeterminateState<T>(this IEnumerable<T> items, Func<T, bool?> state)
      {
         bool? indeterminateState = null;
         foreach (var item in items)
         {
            var layerState = state(item);

            // If any child is indeterminate them the parent is indeterminate as well
            if (layerState == null)
            {
               return null;
            }

            if (indeterminateState == null)
            {
               indeterminateState = layerState;
            }
            else if (indeterminateState != layerState)
            {
               return null;
            }
         }

         return indeterminateState;
      }
   }
}
