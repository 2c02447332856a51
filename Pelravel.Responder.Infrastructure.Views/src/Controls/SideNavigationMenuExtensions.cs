using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public static class SideNavigationMenuExtensions
    {
        /// <summary>
        /// Selects a node from a set index
        /// In order of preference, it checks for:
        /// 1. The next selectable row above the index
        /// 2. The next selectable row under the index
        /// 3. Otherwise, we deselect any current selection. If it's a root node with no more root children,
        /// we clear the selection via the Navigation control.
        /// </summary>
        public static void SelectNodeFromIndex(this SideNavigationMenu sideNavigationMenu, int index)
        {
            if (SelectNodeFromIndexInternal(sideNavigationMenu, index) == false)
            {
                sideNavigationMenu.ClearSelectedItem();
            }
        }

        /// <summary>
        /// Selects a sibling node from a set index based on direct child item's index against its identified parent node
        /// In order of preference, it checks for:
        /// 1. The next child sibling above the index
        /// 2. The next child sibling under the index
        /// 3. Otherwise, moves up one level in the tree and checks for next child sibling above the index againt the new parent
        /// </summary>
        public static void SelectNodeFromIndex(this SideNavigationMenuItem sideNavigationMenuItem, int index)
        {
            // Try select direct sibling node first based on index against parent node
            if (!SelectDirectNodeFromIndexInternal(sideNavigationMenuItem, index))
            {
                ItemsControl itemsControl = sideNavigationMenuItem.LogicalParent as ItemsControl;

                // only searching a single level deep for the Parent node
                if (itemsControl != null)
                {
                    index = itemsControl.ItemContainerGenerator.IndexFromContainer(sideNavigationMenuItem) - 1;
                    switch (itemsControl)
                    {
                        case SideNavigationMenuItem parent:
                            // We need to recurse this method, if we still can't find a suitable node (go up the tree)
                            SelectNodeFromIndex(parent, index);
                            break;

                        case SideNavigationMenu menuNav:
                            // This means that we're the last node within the tree and have been unsuccessful in searching our way up to a positive index
                            // We can simply deselect and close out.
                            SelectNodeFromIndex(menuNav, index);
                            break;
                    }
                }
            }
        }

        private static bool SelectNodeFromIndexInternal(ItemsControl itemsControl, int index)
        {
            // Tries to find the first selectable node within the tree, beginning from and above the index
            SideNavigationMenuItem node = FindAllNodesInternal(itemsControl, x => x.CanSelect(), index, 0).FirstOrDefault();

            // If we can't find a selectable node above this index, we try our luck with the entire rest of the node tree
            if (node == null)
            {
                node = FindAllNodesInternal(itemsControl, x => x.CanSelect(), index + 1, itemsControl.Items.Count - 1).FirstOrDefault();
            }

            if (node != null)
            {
                node.IsSelected = true;
                return true;
            }

            return false;
        }

        private static bool SelectDirectNodeFromIndexInternal(ItemsControl itemsControl, int index)
        {
            // Tries to find the first selectable direct child sibling node within the parent node including and above the item prior to the index provided
            SideNavigationMenuItem node = FindDirectNodesInternal(itemsControl, x => x.CanSelect(), index, 0).FirstOrDefault();

            // If we can't find a selectable below this index, we try below the rest of the direct child siblings
            if (node == null)
            {
                node = FindDirectNodesInternal(itemsControl, x => x.CanSelect(), index + 1, itemsControl.Items.Count - 1).FirstOrDefault();
            }

            if (node != null)
            {
                node.IsSelected = true;
                return true;
            }

            return false;
        }

        private static IEnumerable<SideNavigationMenuItem> FindDirectNodesInternal(ItemsControl itemsControl, Func<SideNavigationMenuItem, bool> predicate, int startIndex, int endIndex)
        {
            if (itemsControl.Items.Count <= 0)
            {
                yield break;
            }

            startIndex = CoerceIndex(itemsControl, startIndex);
            endIndex = CoerceIndex(itemsControl, endIndex);

            int step = endIndex < startIndex ? -1 : 1;

            for (int i = startIndex; step > 0 ? i <= endIndex : i >= endIndex; i += step)
            {
                if (itemsControl.ItemContainerGenerator.ContainerFromIndex(i) is SideNavigationMenuItem navItem && predicate(navItem))
                {
                    yield return navItem;
                }
            }
        }

        public static IEnumerable<SideNavigationMenuItem> FindAllNodesInternal(ItemsControl itemsControl, Func<SideNavigationMenuItem, bool> predicate, int startIndex = -1, int endIndex = -1)
        {
            if (itemsControl.Items.Count <= 0)
            {
                yield break;
            }

            startIndex = CoerceIndex(itemsControl, startIndex);
            endIndex = CoerceIndex(itemsControl, endIndex);

            int step = endIndex < startIndex ? -1 : 1;

            for (int i = startIndex; step > 0 ? i <= endIndex : i >= endIndex; i += step)
            {
                if (itemsControl.ItemContainerGenerator.ContainerFromIndex(i) is SideNavigationMenuItem navItem)
                {
                    foreach (SideNavigationMenuItem result in navItem.FindAllNodes(predicate))
                    {
                        yield return result;
                    }
                }
            }
        }

        private static int CoerceIndex(ItemsControl itemsControl, int startIndex)
        {
            return Math.Min(Math.Max(0, startIndex), itemsControl.Items.Count - 1);
        }
    }
}
