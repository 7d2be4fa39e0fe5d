/*
 * Stand-in for System.Windows.Forms.DataVisualization.Charting, used off Windows because Mono's
 * assembly of that name throws NotImplementedException as soon as a series is added. It keeps the
 * named series, their points and the style values it is given, and draws nothing. Only the members
 * that the DAL's charts use, plus adding a named Series and a ChartArea, are here.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum MarkerStyle { None, Square, Circle, Diamond, Triangle, Cross, Star4, Star5, Star6, Star10 }

    public enum SeriesChartType { Point, FastPoint, Line, FastLine, Column, Bar, Pie, Area }

    public class Chart
    {
        public SeriesCollection Series { get; } = new SeriesCollection();
        public List<ChartArea> ChartAreas { get; } = new List<ChartArea>();
    }

    public class SeriesCollection : List<Series>
    {
        public Series this[string name]
        {
            get { return Find(s => s.Name == name) ?? throw new ArgumentException("No series named " + name); }
        }

        public Series Add(string name)
        {
            Series series = new Series { Name = name };
            Add(series);
            return series;
        }
    }

    public class Series
    {
        public string Name { get; set; }
        public DataPointCollection Points { get; } = new DataPointCollection();
        /// <summary>
        /// This stub defaults to false, whereas the real Series shows in the legend by default.
        /// </summary>
        public bool IsVisibleInLegend { get; set; }
        public string LegendText { get; set; }
        public bool IsValueShownAsLabel { get; set; }
        public MarkerStyle MarkerStyle { get; set; }
        public int MarkerSize { get; set; }
        public Color MarkerColor { get; set; }
        public Color MarkerBorderColor { get; set; }
        public int MarkerBorderWidth { get; set; }
        public Color Color { get; set; }
        public int BorderWidth { get; set; }
        /// <summary>
        /// This stub defaults to Point, the first enum value, whereas the real Series defaults to
        /// Column.
        /// </summary>
        public SeriesChartType ChartType { get; set; }
    }

    public class DataPoint
    {
        public string AxisLabel { get; set; }
        public double[] YValues { get; set; }
    }

    public class DataPointCollection : List<DataPoint>
    {
        public int AddXY(object xValue, params object[] yValue)
        {
            Add(new DataPoint
            {
                AxisLabel = Convert.ToString(xValue, CultureInfo.InvariantCulture),
                YValues = Array.ConvertAll(yValue, y => Convert.ToDouble(y, CultureInfo.InvariantCulture))
            });
            return Count - 1;
        }
    }

    public class ChartArea
    {
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
        public Color BackColor { get; set; }
    }

    public class Axis
    {
        public Grid MajorGrid { get; } = new Grid();
        public TickMark MajorTickMark { get; } = new TickMark();
        public Color LineColor { get; set; }
        public int LineWidth { get; set; }
        public string Title { get; set; }
    }

    public class Grid
    {
        public Color LineColor { get; set; }
    }

    public class TickMark : Grid
    {
        public int LineWidth { get; set; }
    }
}
