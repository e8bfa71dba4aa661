/*
 * Searches the visual tree through VisualTreeHelper: one method walks up to an ancestor, and the
 * others walk down with different reach. They differ in search order and in how many matches they
 * return, which decides the right one to call.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace MelriZa.Extensions
{
    public static class VisualTreeExtensionMethods
    {
        /// <summary>
        /// An ancestor wins over the sender: sender is returned only when no ancestor matches, and
        /// with neither the result is null.
        /// </summary>
        public static T GetParentOfType<T>(this DependencyObject sender) where T : class
        {
            var parent = VisualTreeHelper.GetParent(sender);
            while (parent != null && !(parent is T))
                parent = VisualTreeHelper.GetParent(parent);
            if (parent == null && sender is T)
                return sender as T;
            else if (parent is T)
                return parent as T;
            return default(T);
        }

        public static T GetFirstChildOfType<T>(this DependencyObject thisObject) where T : class
        {
            if (thisObject != null)
            {
                int numberOfChildren = VisualTreeHelper.GetChildrenCount(thisObject);

                for (int i = 0; i < numberOfChildren; i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(thisObject, i);

                    if (child != null)
                    {
                        if (child is T)
                            return child as T;
                    }
                }


                // All direct children are checked before any subtree, then each child's subtree in
                // order, so a great-grandchild under the first child beats a grandchild under the
                // second.
                for (int i = 0; i < numberOfChildren; i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(thisObject, i);

                    if (child != null)
                    {
                        T childResult = GetFirstChildOfType<T>(child);
                        if (childResult != null)
                            return childResult;
                    }
                }
            }

            return null;
        }

        public static List<T> GetChildrenOfType<T>(this DependencyObject thisObject) where T : class
        {
            List<T> ret = [];
            if (thisObject != null)
            {
                int numberOfChildren = VisualTreeHelper.GetChildrenCount(thisObject);

                for (int i = 0; i < numberOfChildren; i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(thisObject, i);

                    if (child != null)
                    {
                        if (child is T)
                            ret.Add(child as T);
                    }
                }


                for (int i = 0; i < numberOfChildren; i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(thisObject, i);

                    if (child != null)
                    {
                        // Each child's subtree adds at most one match and the child itself is not
                        // rechecked there; a panel holding two grids of three buttons each returns
                        // two buttons.
                        T childResult = GetFirstChildOfType<T>(child);
                        if (childResult != null)
                            ret.Add(childResult);
                    }
                }
            }

            return ret;
        }

        public static List<T> GetInstancedChildrenOfType<T>(this DependencyObject thisObject) where T : class
        {
            List<T> ret = [];
            // Null input gives null, not an empty list.
            if (thisObject == null)
                return null;

            var queue = new Queue<DependencyObject>();
            queue.Enqueue(thisObject);

            // Breadth-first over every descendant, so all matches come back in level order; the
            // root itself is never included.
            while (queue.Count > 0)
            {
                var item = queue.Dequeue();

                var childrenCount = VisualTreeHelper.GetChildrenCount(item);
                for (int i = 0; i < childrenCount; i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(item, i);

                    if (child is T t)
                        ret.Add(t);

                    queue.Enqueue(child);
                }
            }

            return ret;
        }
    }
}
