// Stand-in for Microsoft.Research.DynamicDataDisplay (not served by any registry): the observable
// point source and the point marker property it maps, with only the members the client calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace Microsoft.Research.DynamicDataDisplay.DataSources
{
    /// <summary>The points of a source.</summary>
    public class PointCollection<T> : ObservableCollection<T>
    {
        /// <summary>Removes every point that matches.</summary>
        public void Remove(Func<T, bool> match)
        {
            foreach (T item in this.Where(match).ToList())
                base.Remove(item);
        }
    }

    /// <summary>
    /// A growing list of points of type T. The mappings tell a chart how to draw a point; this
    /// stand-in draws no chart, so it does not keep them.
    /// </summary>
    public class ObservableDataSource<T>
    {
        private readonly PointCollection<T> collection = new PointCollection<T>();

        public PointCollection<T> Collection
        {
            get { return collection; }
        }

        public void SetXMapping(Func<T, double> mapping)
        {
        }

        public void SetYMapping(Func<T, double> mapping)
        {
        }

        public void AddMapping(DependencyProperty property, Func<T, object> mapping)
        {
        }

        public void AppendMany(IEnumerable<T> items)
        {
            foreach (T item in items.ToList())
                collection.Add(item);
        }

        /// <summary>Adds the point on the dispatcher's thread.</summary>
        public void AppendAsync(Dispatcher dispatcher, T item)
        {
            dispatcher.BeginInvoke((Action)(() => collection.Add(item)));
        }
    }
}

namespace Microsoft.Research.DynamicDataDisplay.PointMarkers
{
    /// <summary>A point marker drawn as a shape; ToolTipText is the text shown over it.</summary>
    public abstract class ShapeElementPointMarker : DependencyObject
    {
        public static readonly DependencyProperty ToolTipTextProperty =
            DependencyProperty.Register("ToolTipText", typeof(string), typeof(ShapeElementPointMarker));
    }
}
