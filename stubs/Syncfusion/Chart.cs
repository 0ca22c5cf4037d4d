// STAND-IN for the vendor's Syncfusion.Windows.Forms.Chart controls (they can't be had here): a
// plain Windows Forms chart with only the members RMDualVectorControl uses. It draws each series
// (lines, or small marks for points) scaled into its area, on screen and into an image, with the
// axis titles and the Y axis' lowest and highest values in the axis' format; zoom factors and
// positions choose the part drawn, and the mouse wheel zooms. Settings that only style the
// vendor's chart (legend, title, interiors, grid and line colours, tooltips, padding, intervals,
// strip lines, custom points) are held and not drawn.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Chart
{
    public enum ChartSeriesType { Line, Point }

    public enum ChartSymbolShape { None }

    public enum ChartAxisRangePaddingType { None }

    /// <summary>
    /// A range of an axis, from Min to Max.
    /// </summary>
    public class MinMaxInfo
    {
        public MinMaxInfo(double min, double max)
        {
            Min = min;
            Max = max;
        }

        public double Min { get; private set; }
        public double Max { get; private set; }
    }

    public class ChartLineInfo
    {
        public Color ForeColor { get; set; }
    }

    public class ChartBorderInfo
    {
        public Color Color { get; set; }
    }

    public class ChartSymbolInfo
    {
        public ChartSymbolShape Shape { get; set; }
        public Color Color { get; set; }
        public ChartBorderInfo Border { get; } = new ChartBorderInfo();
        public Size Size { get; set; }
    }

    public class ChartStyleInfo
    {
        public BrushInfo Interior { get; set; }
        public ChartSymbolInfo Symbol { get; } = new ChartSymbolInfo();
    }

    public class ChartLegend
    {
        public bool Visible { get; set; }
        public Point Location { get; set; }
    }

    public class ChartTitle
    {
        public string Name { get; set; }
    }

    public class ChartAreaInfo
    {
        public BrushInfo BackInterior { get; set; }
    }

    public class ChartPoint
    {
        public ChartPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; private set; }
        public double Y { get; private set; }
    }

    public class ChartPointCollection : List<ChartPoint>
    {
        public void Add(double x, double y)
        {
            Add(new ChartPoint(x, y));
        }
    }

    public class ChartSeries
    {
        public ChartSeries() : this("")
        {
        }

        public ChartSeries(string name)
        {
            Name = name;
            Text = name;
        }

        public string Name { get; set; }
        public string Text { get; set; }
        public ChartSeriesType Type { get; set; }
        public ChartPointCollection Points { get; } = new ChartPointCollection();
        public ChartStyleInfo Style { get; } = new ChartStyleInfo();
        public string PointsToolTipFormat { get; set; }
    }

    /// <summary>
    /// The chart's series; adding or clearing redraws the chart.
    /// </summary>
    public class ChartSeriesCollection : Collection<ChartSeries>
    {
        ChartControl m_chart;

        internal ChartSeriesCollection(ChartControl chart)
        {
            m_chart = chart;
        }

        /// <summary>
        /// Nothing is cached: the ranges are worked out from the points at each draw.
        /// </summary>
        public void ResetCache()
        {
        }

        protected override void InsertItem(int index, ChartSeries item)
        {
            base.InsertItem(index, item);
            m_chart.Invalidate();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            m_chart.Invalidate();
        }
    }

    public class ChartAxis
    {
        ChartControl m_chart;
        bool m_isX;
        MinMaxInfo m_range = null;

        internal ChartAxis(ChartControl chart, bool isX)
        {
            m_chart = chart;
            m_isX = isX;
        }

        public string Title { get; set; } = "";
        public Color TitleColor { get; set; } = SystemColors.ControlText;
        public string Format { get; set; } = "";
        public bool ForceZero { get; set; }
        public int DesiredIntervals { get; set; }
        public ChartLineInfo GridLineType { get; } = new ChartLineInfo();
        public ChartLineInfo LineType { get; } = new ChartLineInfo();
        public ChartAxisRangePaddingType RangePaddingType { get; set; }
        public List<object> StripLines { get; } = new List<object>();

        /// <summary>
        /// The range set on the axis, else the extent of the series' points (reaching down or up
        /// to 0 where ForceZero is set).
        /// </summary>
        public MinMaxInfo Range
        {
            get
            {
                if (m_range != null)
                    return m_range;
                List<double> values = m_chart.Series.SelectMany(s => s.Points).Select(p => m_isX ? p.X : p.Y).ToList();
                double min = values.Count > 0 ? values.Min() : 0;
                double max = values.Count > 0 ? values.Max() : 1;
                if (ForceZero)
                {
                    min = Math.Min(min, 0);
                    max = Math.Max(max, 0);
                }
                return new MinMaxInfo(min, max);
            }
            set
            {
                m_range = value;
                m_chart.Invalidate();
            }
        }
    }

    public class ChartControl : Control
    {
        const double WHEELSTEP = 0.8;

        double m_zoomFactorX = 1;
        double m_zoomFactorY = 1;
        double m_zoomPositionX = 0;
        double m_zoomPositionY = 0;

        public ChartControl()
        {
            Series = new ChartSeriesCollection(this);
            PrimaryXAxis = new ChartAxis(this, true);
            PrimaryYAxis = new ChartAxis(this, false);
            DoubleBuffered = true;
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
        }

        public ChartSeriesCollection Series { get; private set; }
        public ChartAxis PrimaryXAxis { get; private set; }
        public ChartAxis PrimaryYAxis { get; private set; }
        public List<object> CustomPoints { get; } = new List<object>();
        public ChartLegend Legend { get; } = new ChartLegend();
        public ChartTitle Title { get; } = new ChartTitle();
        public ChartAreaInfo ChartArea { get; } = new ChartAreaInfo();
        public BrushInfo ChartInterior { get; set; }
        public bool AddRandomSeries { get; set; }
        public bool ShowToolTips { get; set; }
        public bool EnableXZooming { get; set; }
        public bool EnableYZooming { get; set; }
        public double ZoomOutIncrement { get; set; }

        /// <summary>
        /// Raised when a zoom factor or position is set to a new value.
        /// </summary>
        public event EventHandler VisibleRangeChanged;

        /// <summary>
        /// The part of an axis' range shown, 1 showing everything.
        /// </summary>
        public double ZoomFactorX { get { return m_zoomFactorX; } set { SetZoom(ref m_zoomFactorX, value); } }
        public double ZoomFactorY { get { return m_zoomFactorY; } set { SetZoom(ref m_zoomFactorY, value); } }

        /// <summary>
        /// Where the part shown starts, as a fraction of the axis' range.
        /// </summary>
        public double ZoomPositionX { get { return m_zoomPositionX; } set { SetZoom(ref m_zoomPositionX, value); } }
        public double ZoomPositionY { get { return m_zoomPositionY; } set { SetZoom(ref m_zoomPositionY, value); } }

        void SetZoom(ref double field, double value)
        {
            if (field == value)
                return;
            field = value;
            Invalidate();
            if (VisibleRangeChanged != null)
                VisibleRangeChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Draws the chart into the image, at the image's size.
        /// </summary>
        public void Draw(Image image)
        {
            using (Graphics g = Graphics.FromImage(image))
                Render(g, new Rectangle(0, 0, image.Width, image.Height));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Render(e.Graphics, ClientRectangle);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Zooms in (wheel forward) or out on each axis whose zooming is enabled, about the middle
        /// of the part shown.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            double step = e.Delta > 0 ? WHEELSTEP : 1 / WHEELSTEP;
            if (EnableXZooming)
            {
                double factor = Math.Min(1, m_zoomFactorX * step);
                ZoomPositionX = Math.Max(0, Math.Min(1 - factor, m_zoomPositionX + (m_zoomFactorX - factor) / 2));
                ZoomFactorX = factor;
            }
            if (EnableYZooming)
            {
                double factor = Math.Min(1, m_zoomFactorY * step);
                ZoomPositionY = Math.Max(0, Math.Min(1 - factor, m_zoomPositionY + (m_zoomFactorY - factor) / 2));
                ZoomFactorY = factor;
            }
        }

        /// <summary>
        /// The shown part of an axis' range: its start and its span (never 0).
        /// </summary>
        static double[] VisiblePart(ChartAxis axis, double factor, double position)
        {
            MinMaxInfo range = axis.Range;
            double span = range.Max - range.Min;
            if (span <= 0)
                span = 1;
            return new double[] { range.Min + position * span, span * factor };
        }

        void Render(Graphics g, Rectangle bounds)
        {
            g.Clear(BackColor);
            Rectangle area = Rectangle.FromLTRB(bounds.Left + 70, bounds.Top + 10, bounds.Right - 10, bounds.Bottom - 30);
            if (area.Width <= 0 || area.Height <= 0)
                return;

            double[] x = VisiblePart(PrimaryXAxis, m_zoomFactorX, m_zoomPositionX);
            double[] y = VisiblePart(PrimaryYAxis, m_zoomFactorY, m_zoomPositionY);

            g.DrawRectangle(Pens.DarkGray, area);
            using (Brush title = new SolidBrush(PrimaryXAxis.TitleColor))
            {
                g.DrawString(PrimaryXAxis.Title, Font, title, area.Left, area.Bottom + 8);
            }
            using (Brush title = new SolidBrush(PrimaryYAxis.TitleColor))
            {
                g.DrawString((y[0] + y[1]).ToString(PrimaryYAxis.Format), Font, title, bounds.Left + 2, area.Top);
                g.DrawString(y[0].ToString(PrimaryYAxis.Format), Font, title, bounds.Left + 2, area.Bottom - Font.Height);
                g.DrawString(PrimaryYAxis.Title, Font, title, bounds.Left + 2, area.Top + Font.Height);
            }

            g.SetClip(area);
            foreach (ChartSeries series in Series)
            {
                PointF[] points = series.Points.Select(p => new PointF(
                    (float)(area.Left + (p.X - x[0]) / x[1] * area.Width),
                    (float)(area.Bottom - (p.Y - y[0]) / y[1] * area.Height))).ToArray();
                Color interior = series.Style.Interior != null ? series.Style.Interior.Color : ForeColor;
                if (series.Type == ChartSeriesType.Line && points.Length > 1)
                {
                    using (Pen pen = new Pen(interior))
                        g.DrawLines(pen, points);
                }
                if (series.Type == ChartSeriesType.Point)
                {
                    Color color = series.Style.Symbol.Color.IsEmpty ? interior : series.Style.Symbol.Color;
                    using (Brush brush = new SolidBrush(color))
                        foreach (PointF p in points)
                            g.FillRectangle(brush, p.X - 1, p.Y - 1, 2, 2);
                }
            }
            g.ResetClip();
        }
    }
}
