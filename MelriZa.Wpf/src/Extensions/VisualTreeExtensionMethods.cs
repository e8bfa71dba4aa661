/*
 * Searches the WPF visual tree through VisualTreeHelper, either up the parent chain for the
 * nearest element of a type or down through children. GetFirstChildOfType checks all direct
 * children before descending, then searches each child's subtree in order. GetChildrenOfType
 * reuses it once per child, while GetInstancedChildrenOfType walks the whole subtree
 * breadth-first.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace MelriZa.Extensions
{
    public static class VisualTreeExtensionMethods
    {
        public static T GetParentOfType<T>(this DependencyObject sender) where T : class
        {
            DependencyObject _parent = VisualTreeHelper.GetParent(sender);
            while (_parent != null && _parent is not T)
            {
                _parent = VisualTreeHelper.GetParent(_parent);
            }

            // The loop starts at the parent, so an ancestor of type T is preferred; the sender
            // itself is returned only when no ancestor matches and the sender is a T.
            if (_parent == null && sender is T)
            {
                return sender as T;
            }

            if (_parent is T)
            {
                return _parent as T;
            }

            return default;
        }

        public static T GetFirstChildOfType<T>(this DependencyObject thisObject) where T : class
        {
            if (thisObject != null)
            {
                int _count = VisualTreeHelper.GetChildrenCount(thisObject);
                for (int i = 0; i < _count; i++)
                {
                    DependencyObject _obj = VisualTreeHelper.GetChild(thisObject, i);
                    if (_obj != null)
                    {
                        if (_obj is T list)
                        {
                            return list;
                        }
                    }
                }

                // Reached only when no direct child matched; each child's subtree is searched in
                // turn and the first hit is returned, so below this level the search is
                // depth-first.
                for (int i = 0; i < _count; i++)
                {
                    DependencyObject _obj = VisualTreeHelper.GetChild(thisObject, i);
                    if (_obj != null)
                    {
                        T list = GetFirstChildOfType<T>(_obj);
                        if (list != null)
                        {
                            return list;
                        }
                    }
                }
            }

            return default;
        }

        public static List<T> GetChildrenOfType<T>(this DependencyObject thisObject) where T : class
        {
            List<T> _result = [];

            if (thisObject != null)
            {
                int _count = VisualTreeHelper.GetChildrenCount(thisObject);
                for (int i = 0; i < _count; i++)
                {
                    DependencyObject _obj = VisualTreeHelper.GetChild(thisObject, i);
                    if (_obj != null)
                    {
                        if (_obj is T list)
                        {
                            _result.Add(list);
                        }
                    }
                }

                // For each child this adds only the first match found beneath it. For children A
                // of type T containing B and C of type T, the result is A from the first loop,
                // then B, and C is never collected.
                for (int i = 0; i < _count; i++)
                {
                    DependencyObject _obj = VisualTreeHelper.GetChild(thisObject, i);
                    if (_obj != null)
                    {
                        T list = GetFirstChildOfType<T>(_obj);
                        if (list != null)
                        {
                            _result.Add(list);
                        }
                    }
                }
            }

            return _result;
        }

        /// <summary>
        /// Permite obtener todos los objetos pertenecientes al mismo árbol visual
        /// y que cumplen la condición de ser de la misma clase que la clase recibida como parámetro
        /// </summary>
        /// <typeparam name="T">Clase o interfaz que verificará cada nodo</typeparam>
        /// <param name="thisObject">Posición inicial del árbol</param>
        public static List<T> GetInstancedChildrenOfType<T>(this DependencyObject thisObject) where T : class
        {
            List<T> _result = [];

            // A null start returns null rather than an empty list; otherwise the start itself is
            // never included, only its descendants.
            if (thisObject == null)
            {
                return null;
            }
            Queue<DependencyObject> _queue = new();
            _queue.Enqueue(thisObject);

            while (_queue.Count > 0)
            {
                DependencyObject element = _queue.Dequeue();
                int _count = VisualTreeHelper.GetChildrenCount(element);

                for (int i = 0; i < _count; i++)
                {
                    DependencyObject obj = VisualTreeHelper.GetChild(element, i);
                    if (obj is T list)
                    {
                        _result.Add(list);
                    }
                    // Every child is queued whether or not it matched, so matches nested inside
                    // matches are found too, in breadth-first order.
                    _queue.Enqueue(obj);
                }
            }

            return _result;
        }
    }
}
