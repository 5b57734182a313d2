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
    /// A growing list of points of type T, with the mappings that turn a point into chart
    /// coordinates and into values of point marker properties.
    /// </summary>
    public class ObservableDataSource<T>
    {
        private readonly PointCollection<T> collection = new PointCollection<T>();
        private readonly Dictionary<DependencyProperty, Func<T, object>> mappings = new Dictionary<DependencyProperty, Func<T, object>>();

        public PointCollection<T> Collection
        {
            get { return collection; }
        }

        public Func<T, double> XMapping { get; private set; }

        public Func<T, double> YMapping { get; private set; }

        public void SetXMapping(Func<T, double> mapping)
        {
            XMapping = mapping;
        }

        public void SetYMapping(Func<T, double> mapping)
        {
            YMapping = mapping;
        }

        public void AddMapping(DependencyProperty property, Func<T, object> mapping)
        {
            mappings[property] = mapping;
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
