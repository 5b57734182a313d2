/*
 * Represents a chart point with numeric X and Y plus a caption, and converts between it and WPF
 * Point, singly and as lists. Converting to Point drops Text, and converting back gives an empty
 * caption, so a round trip loses captions.
 */
using System.Collections.Generic;
using System.Windows;
using Microsoft.Research.DynamicDataDisplay.DataSources;

namespace Dalvevio.WPF.Controls.ViewModels.DynamicDataDisplay
{
    public class TextPoint
    {
        public TextPoint()
        {
            // NaN marks a coordinate not yet set, so a default point has no usable position.
            X = double.NaN;
            Y = double.NaN;
            Text = string.Empty;
        }

        /// <summary>
        /// Creates a new instance of datapoint with the same values as this one.
        /// </summary>
        /// <returns>A copied instance of this datapoint.</returns>
        public TextPoint Clone()
        {
            // Strings are immutable, so sharing Text leaves the copy independent of later changes
            // to either point.
            return new TextPoint(X, Y, Text);
        }

        public TextPoint(double x, double y, string caption = "")
        {
            X = x;
            Y = y;
            Text = caption;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public string Text { get; set; }
        public static List<Point> ToPointList(List<TextPoint> points)
        {
            // Builds a new list in input order; an empty input gives an empty list, while a null
            // list or null element throws.
            List<Point> newPointList = new List<Point>();
            foreach (var point in points)
            {
                newPointList.Add(new Point(point.X, point.Y));
            }
            return newPointList;
        }
        public static List<TextPoint> ToTextPointList(List<Point> points)
        {
            List<TextPoint> newPointList = new List<TextPoint>();
            foreach (var point in points)
            {
                // The caption takes the constructor default, so every result point has empty Text.
                newPointList.Add(new TextPoint(point.X, point.Y));
            }
            return newPointList;
        }
        public static Point ToPoint(TextPoint textPoint)
        {
            // A null argument throws, since its properties are read directly.
            return new Point(textPoint.X, textPoint.Y);
        }
        public static TextPoint ToTextPoint(Point point)
        {
            return new TextPoint(point.X, point.Y);
        }
    }
}
