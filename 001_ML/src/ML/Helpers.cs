using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ML
{
    public static class Helpers
    {
        /// <summary>
        /// Depth-first, pre-order and lazy: each match is yielded and then still searched, so
        /// nested matches come back too. A null root yields nothing.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }
        /// <summary>
        /// Depth-first search below parent, which is never tested itself, for the first T whose
        /// Name equals childName. A T with a different name is still searched below. A null or
        /// empty childName returns the first T found.
        /// </summary>
        public static T FindChildByName<T>(this DependencyObject parent, string childName)
           where T : DependencyObject
        {
            // Confirm parent and childName are valid. 
            if (parent == null) return null;

            T foundChild = null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                // If the child is not of the request child type child
                T childType = child as T;
                if (childType == null)
                {
                    // recursively drill down the tree
                    foundChild = FindChildByName<T>(child, childName);

                    // If the child is found, break so we do not overwrite the found child. 
                    if (foundChild != null) break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    var frameworkElement = child as FrameworkElement;
                    // If the child's name is set for search
                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        // if the child's name is of the request name
                        foundChild = (T)child;
                        break;
                    }
                    else
                    {
                        // recursively drill down the tree
                        foundChild = FindChildByName<T>(child, childName);

                        // If the child is found, break so we do not overwrite the found child. 
                        if (foundChild != null) break;
                    }
                }
                else
                {
                    // child element found.
                    foundChild = (T)child;
                    break;
                }
            }

            return foundChild;
        }
        /// <summary>
        /// Returns parent itself when it is already a T; otherwise the first T below it,
        /// depth-first.
        /// </summary>
        public static T FindChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            // Confirm parent is valid. 
            if (parent == null) return null;


            if (parent != null && parent is T)
            {
                return (T)parent;
            }

            T foundChild = null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                // If the child is not of the request child type child
                T childType = child as T;
                if (childType == null)
                {
                    // recursively drill down the tree
                    foundChild = FindChild<T>(child);

                    // If the child is found, break so we do not overwrite the found child. 
                    if (foundChild != null) break;
                }
                else
                {
                    // child element found.
                    foundChild = (T)child;
                    break;
                }
            }

            return foundChild;
        }
        /// <summary>
        /// All logical descendants of type T in pre-order. Parent is excluded.
        /// </summary>
        public static List<T> GetLogicalChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            List<T> logicalCollection = new List<T>();
            GetLogicalChildCollection<T>(parent, logicalCollection);
            return logicalCollection;
        }
        private static void GetLogicalChildCollection<T>(DependencyObject parent, List<T> logicalCollection) where T : DependencyObject
        {
            // Logical children can be plain content such as strings; these are skipped and never
            // searched.
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                if (child is DependencyObject)
                {
                    DependencyObject depChild = child as DependencyObject;
                    if (child is T)
                    {
                        logicalCollection.Add(child as T);
                    }
                    GetLogicalChildCollection<T>(depChild, logicalCollection);
                }
            }
        }
        /// <summary>
        /// Scales device-independent units by the desktop DPI and truncates toward zero. At 144
        /// DPI, 100 units become 150 pixels.
        /// </summary>
        public static void TransformToPixels(double unitX, double unitY, out int pixelX, out int pixelY)
        {
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                pixelX = (int)((g.DpiX / 96) * unitX);  //96 is the default system DPI
                pixelY = (int)((g.DpiY / 96) * unitY);
            }
        }

        /// <summary>
        /// First UIElement below parent, depth-first, whose Uid equals uid. Parent is not tested,
        /// and children of visuals that are not UIElements are not searched.
        /// </summary>
        public static UIElement FindUid(this DependencyObject parent, string uid)
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            if (count == 0) return null;

            for (int i = 0; i < count; i++)
            {
                var el = VisualTreeHelper.GetChild(parent, i) as UIElement;

                if (el != null)
                {
                    if (el.Uid == uid)
                        return el;
                    el = FindUid(el, uid);
                    if (el != null)
                        return el;
                }
            }
            return null;
        }

        /// <summary>
        /// Appends parent and then its logical descendants, pre-order, to lst and returns that same
        /// list. Nothing is cleared, and non-DependencyObject nodes are dropped.
        /// </summary>
        public static List<DependencyObject> FindLogicalChildren(this object parent, List<DependencyObject> lst)
        {
            DependencyObject dep = parent as DependencyObject;
            if (dep != null)
            {
                lst.Add(dep);
                foreach (var x in LogicalTreeHelper.GetChildren(dep))
                {
                    FindLogicalChildren(x, lst);
                }
            }
            return lst;
        }

        /// <summary>
        /// Appends parent and then its visual descendants, pre-order, to lst and returns that same
        /// list.
        /// </summary>
        public static List<DependencyObject> FindVisualChildren(this object parent, List<DependencyObject> lst)
        {
            DependencyObject dep = parent as DependencyObject;
            if (dep != null)
            {
                lst.Add(dep);
                int count = VisualTreeHelper.GetChildrenCount(dep);
                for (int i = 0; i < count; ++i)
                {
                    var child = VisualTreeHelper.GetChild(dep, i);
                    FindVisualChildren(child, lst);
                }
            }
            return lst;
        }

        /// <summary>
        /// Removes the first element equal to item. When nothing matches at this level, it repeats
        /// the search in each element's collection properties.
        /// </summary>
        public static void Remove<T>(this ObservableCollection<T> lst, T item)
        {
            if (lst.Count == 0)
                return;

            var matchedItem = lst.Where(i => i.Equals(item)).FirstOrDefault();

            if (matchedItem != null)
            {
                lst.Remove(matchedItem);
                return;
            }

            foreach (var prop in lst.GetType().GetProperties())
            {
                // The indexer is the only property with index parameters, and its type is T, so
                // this inspects T's own properties for collections of T.
                if (prop.GetIndexParameters().Length != 0)
                    foreach (var nestedProp in prop.PropertyType.GetProperties())
                    {
                        if (nestedProp.PropertyType == typeof(ObservableCollection<T>))
                            foreach (var element in lst)
                            {
                                var nestedCollection = (ObservableCollection<T>)nestedProp.GetValue(element);
                                if (nestedCollection != null)
                                    Remove(nestedCollection, item);
                            }
                    }
            }

        }

        public static ImageSource ImageFromResource(string resourcePath, string assemblyName = "")
        {
            try
            {
                return BitmapFrame.Create(new Uri("pack://application:,,,/" + (string.IsNullOrEmpty(assemblyName) ? Assembly.GetCallingAssembly().GetName().Name : assemblyName) + ";component/" + resourcePath
                   , UriKind.RelativeOrAbsolute));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Splits source into dop partitions. Each partition awaits body for one item before taking
        /// the next, so at most dop bodies run at once. For example, 10 items with dop 3 run as
        /// three sequential loops. GetPartitions rejects a dop below 1. Exceptions from body
        /// surface through the returned task.
        /// </summary>
        public static Task ForEachAsync<T>(this IEnumerable<T> source, int dop, Func<T, Task> body)
        {
            return Task.WhenAll(
                Partitioner.Create(source).GetPartitions(dop).AsParallel()
                .Select(async partition =>
                {
                    // Disposing the partition releases its hold on the shared enumerator of
                    // source.
                    using (partition)
                        while (partition.MoveNext())
                            await body(partition.Current);
                }));
        }

        /// <summary>
        /// Names of the enum members, ordered by underlying value. A non-enum type throws
        /// InvalidCastException.
        /// </summary>
        public static List<string> EnumToList(this Type type)
        {
            if (!type.IsEnum)
                throw new InvalidCastException("'enumValue' is not an Enumeration!");
            return Enum.GetNames(type).ToList();

        }
    }
}
