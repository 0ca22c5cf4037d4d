/*
 * Draws two linked charts for the raw files in RawMeatForm.RAFs: one line series per file from its
 * MS1 chromatogram, and a scatter plot of one scan-table column against the "Time" column, picked
 * from a combo box. Process runs FillChrom first, which saves that chart's x range into m_range,
 * then FillMenu, whose combo selection raises TextChanged and so runs FillPlot, which gives the
 * plot that same x range. OnMouseEnter records which chart the pointer last entered, and OnZoom
 * copies that chart's zoom to the other one. Ctrl+C on the plot puts a bitmap of it on the
 * clipboard.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Chart;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Drawing;

namespace RawMeat2
{
    public class RMDualVectorControl : UserControl, IMeat
    {
        List<RawFileAnalyzer> m_rafs;
        Dictionary<string, MenuEntry> m_menu;
        /// <summary>
        /// Series pick colors by index modulo the array length, so with nine colors the tenth file
        /// reuses red.
        /// </summary>
        private Color[] m_colors = new Color[]{ Color.Red, Color.Black, Color.Green, Color.Orange, Color.Purple, Color.Blue, Color.Coral, Color.DarkOrchid, Color.HotPink};
        public string Name { get; set; }

        public List<string> RAFProperties { get; set; }

        public RMDualVectorControl()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            Name = "UNDefined";
            RAFProperties = new List<string>();
            // Leaves a 50-pixel strip at the bottom for the description box; OnHelp switches
            // between this and the full height.
            splitContainer1.SplitterDistance = splitContainer1.Size.Height - 50;
            linkLabel1.Visible = false;
        }

        public string CommonName()
        {
            return Name;
        }

        public void SetRAFs(ref List<RawFileAnalyzer> rafs)
        {
            m_rafs = rafs;
        }


        /// <summary>
        /// The order matters: FillMenu ends by drawing the plot, and FillPlot copies m_range, which
        /// only FillChrom sets for the current files.
        /// </summary>
        public void Process()
        {
            //first, create the summation chromatogram
            FillChrom();
            FillMenu();
        }

        public void FillMenu()
        {
            // Each entry maps a combo label to a table (Source 2 picks MS2ScanTable in FillPlot,
            // anything else FullScanTable) and a column name. The map is rebuilt on every call.
            m_menu = new Dictionary<string, MenuEntry>();

            m_menu["MS1 Spray"] = new MenuEntry(1, "Spray");
            m_menu["MS1 TIC"] = new MenuEntry(1, "TIC");
            m_menu["MS1 Fill Time"] = new MenuEntry(1, "FillTime");
            m_menu["MS1 Top N"] = new MenuEntry(1, "PrevTopN");
            m_menu["MS1 Lock"] = new MenuEntry(1, "Lock");
            m_menu["MS1 MonitorMZ"] = new MenuEntry(1, "MonitorMZ");

            m_menu["MS2 Log Precursor MZ"] = new MenuEntry(2, "LogPrecursor");
            m_menu["MS2 Spray"] = new MenuEntry(2, "Spray");
            m_menu["MS2 Basepeak"] = new MenuEntry(2, "Basepeak");
            m_menu["MS2 Fill Time"] = new MenuEntry(2, "FillTime");
            m_menu["MS2 Charge"] = new MenuEntry(2, "Charge");

            toolStripComboBoxEx1.Items.Clear();

            foreach (string s in m_menu.Keys)
                toolStripComboBoxEx1.Items.Add(s);

            // The combo's TextChanged is wired to OnSelectPlot, so the first plot is drawn from
            // here.
            toolStripComboBoxEx1.SelectedIndex = 0;//fires the event
        }

        //used to save the range for dyanmci plot zooming/panning
        private MinMaxInfo m_range;

        public void FillChrom()
        {
            // Adds one line series per file, with MS1Chromatogram pairs as x (k) and y (v). Layout
            // is suspended while the chart is rebuilt.
            chartControlChrom.SuspendLayout();
            chartControlChrom.Series.Clear();

            chartControlChrom.AddRandomSeries = false;

            chartControlChrom.CustomPoints.Clear();
            chartControlChrom.PrimaryXAxis.StripLines.Clear();

            chartControlChrom.ShowToolTips = false;

            chartControlChrom.Series.ResetCache();

            int i = 0;

            foreach (RawFileAnalyzer raf in RawMeatForm.RAFs)
            {
                // A file that throws is left out. Its color is not used up, because i is only
                // incremented once its series is built.
                try
                {
                    FileInfo fi = new FileInfo(raf.FileName);

                    List<Pair> tics = raf.MS1Chromatogram;

                    ChartSeries tseries = new ChartSeries(fi.Name);
                    foreach (Pair p in tics)
                        tseries.Points.Add(p.k, p.v);

                    tseries.Style.Symbol.Shape = ChartSymbolShape.None;
                    tseries.Type = ChartSeriesType.Line;
                    tseries.Style.Interior = new BrushInfo(m_colors[i++ % m_colors.Length]);
                    chartControlChrom.Series.Add(tseries);
                }
                catch
                {
                }
            }

            chartControlChrom.Legend.Visible = false;
            chartControlChrom.BackColor = Color.White;
            chartControlChrom.ShowToolTips = false;
            chartControlChrom.EnableXZooming = true;
            chartControlChrom.EnableYZooming = false;
            chartControlChrom.ZoomOutIncrement = 100;
            chartControlChrom.PrimaryYAxis.Format = "e1";

            chartControlChrom.PrimaryXAxis.Title = "";
            chartControlChrom.PrimaryYAxis.Title = "";

            chartControlChrom.PrimaryYAxis.ForceZero = true;

            chartControlChrom.PrimaryXAxis.GridLineType.ForeColor = Color.DarkGray;
            chartControlChrom.PrimaryYAxis.GridLineType.ForeColor = Color.DarkGray;

            chartControlChrom.PrimaryXAxis.LineType.ForeColor = Color.DarkGray;
            chartControlChrom.PrimaryYAxis.LineType.ForeColor = Color.DarkGray;

            chartControlChrom.PrimaryXAxis.RangePaddingType = ChartAxisRangePaddingType.None;
            chartControlChrom.PrimaryYAxis.RangePaddingType = ChartAxisRangePaddingType.None;


            // The range is read after the series are added, so it covers every file's retention
            // times and FillPlot can line the plot up with it.
            m_range = chartControlChrom.PrimaryXAxis.Range;

            chartControlChrom.ResumeLayout();

        }

        /*
         * 
         * MS1:
         *  0   "MS1 Spray" - "Spray"
         *  1   "MS1 TIC" - "TIC"
         *  2   "MS1 Fill Time" - "FillTime"   
         *  3   "MS1 Top N" - "PrevTopN"
         *  4   "MS1 Lock" - "Lock"
         *  5   "MS1 MonitorMZ - MonitorMZ"
         *  
         * MS2
         *  6   "MS2 Log Precursor MZ" - "LogPrecursor"
         *  7   "MS2 Spray" - "Spray"
         *  8   "MS2 Basepeak" - "Basepeak"   
         *  9   "MS2 Fill Time" - "FillTime"
         *  10   "MS2 Charge" - "Charge"
        */

        public void FillPlot()
        {
            // Rebuilds the plot from scratch on each combo change, one point series per file. Only
            // rows with a nonnegative y are plotted.
            chartControlPlot.SuspendLayout();
            chartControlPlot.Series.Clear();

            chartControlPlot.AddRandomSeries = false;

            chartControlPlot.CustomPoints.Clear();
            chartControlPlot.PrimaryXAxis.StripLines.Clear();

            chartControlPlot.ShowToolTips = false;

            chartControlPlot.Series.ResetCache();

            string axis = toolStripComboBoxEx1.Text;
            // Text that is no menu key (typed into the combo, or left blank) leaves the plot
            // empty.
            if (!m_menu.ContainsKey(axis))
            {
                chartControlPlot.ResumeLayout();
                return;
            }
            int source = m_menu[axis].Source;
            
            int i = 0;//color

            string column = m_menu[axis].Column;

            // min_y starts very high and max_y at 0, so the first nonnegative y sets the minimum.
            // Negative values never change either bound.
            double min_y = 1e22, max_y = 0;
            

            foreach (RawFileAnalyzer raf in RawMeatForm.RAFs)
            {
                try
                {
                    FileInfo fi = new FileInfo(raf.FileName);

                    DataTable dt = raf.FullScanTable;
                    if (source == 2)
                        dt = raf.MS2ScanTable;
                    

                    ChartSeries tseries = new ChartSeries(fi.Name);

                    // A table without the chosen column is skipped by continue, which also skips
                    // i++, so the next file keeps this color.
                    int index_y = dt.Columns.IndexOf(column);
                    //does not have that scan table column
                    if (index_y < 0)
                        continue;
                    // If there is no "Time" column, IndexOf gives -1, the row lookup throws, and
                    // the catch drops the whole file.
                    int index_x = dt.Columns.IndexOf("Time");

                    for (int q = 0; q < dt.Rows.Count; q++)
                    {
                        //trouble shoot the column
                        Type t = dt.Columns[index_y].DataType;
                        double x = Convert.ToDouble(dt.Rows[q][index_x]);

                        // Column types other than int or double leave y at 0, so each of their
                        // rows plots at zero.
                        double y = 0;
                        if (t.Equals(typeof(int)))
                        {
                            y = Convert.ToInt32(dt.Rows[q][index_y]);
                        }
                        if (t.Equals(typeof(double)))
                        {
                            y = Convert.ToDouble(dt.Rows[q][index_y]);
                        }

                        if( y >= 0)
                            tseries.Points.Add(x, y);

                        if (y < min_y && y >= 0)
                            min_y = y;
                        if (y > max_y)
                            max_y = y;

                    }

                    tseries.Style.Symbol.Shape = ChartSymbolShape.None;
                    tseries.Type = ChartSeriesType.Point;
                    tseries.Style.Interior = new BrushInfo(m_colors[ i%m_colors.Length]);
                    tseries.Style.Symbol.Color = m_colors[i % m_colors.Length];
                    tseries.Style.Symbol.Border.Color = m_colors[i % m_colors.Length];
                    // Points are drawn as 1×1 symbols so that dense scan data stays readable.
                    tseries.Style.Symbol.Size = new System.Drawing.Size(1, 1);

                    tseries.PointsToolTipFormat = "{0}";
                    chartControlPlot.Series.Add(tseries);

                    i++;//color chooser
                }
                catch
                {
                }
            }
            

            chartControlPlot.BackColor = Color.White;
            chartControlPlot.ShowToolTips = false;
            chartControlPlot.EnableXZooming = true;
            chartControlPlot.EnableYZooming = true;
            chartControlPlot.ZoomOutIncrement = 100;
            chartControlPlot.PrimaryXAxis.Title = "Retention Time (min)";
            chartControlPlot.PrimaryYAxis.Title = "";


            //Set the sig figs based on the range
            double range = max_y - min_y;
            // The exponent format grows with small ranges. For a range of 0.005, -log10 is 2.30,
            // plus 2 gives 4.30, and the ceiling is 5, so "e5". For a range of 1000 the result is
            // -1, which leaves the default e3.
            double sigfigs = 3;
            if (range > 0)
                sigfigs = Math.Ceiling(-Math.Log10(range) + 2);

            // Only ranges below 0.1 raise the exponent digits above 3. With no points, max_y -
            // min_y is negative and the default is kept.
            int s = 3;//e3 is default
            if (sigfigs > 2)
                s = (int)sigfigs;
            chartControlPlot.PrimaryYAxis.Format = "e" + s;

            chartControlPlot.PrimaryXAxis.GridLineType.ForeColor = Color.DarkGray;
            chartControlPlot.PrimaryYAxis.GridLineType.ForeColor = Color.DarkGray;

            chartControlPlot.PrimaryXAxis.LineType.ForeColor = Color.DarkGray;
            chartControlPlot.PrimaryYAxis.LineType.ForeColor = Color.DarkGray;

            chartControlPlot.PrimaryXAxis.RangePaddingType = ChartAxisRangePaddingType.None;
            chartControlPlot.PrimaryYAxis.RangePaddingType = ChartAxisRangePaddingType.None;

           

            chartControlPlot.ResumeLayout();

            // Applies the chromatogram's saved x range. ForceZero is turned off so the y axis fits
            // the data rather than starting at zero, as the designer set it.
            chartControlPlot.PrimaryXAxis.Range = m_range;
            chartControlPlot.PrimaryYAxis.ForceZero = false;

        }

                

        public void SetDescription(string desc)
        {
            textBoxDescription.Text = desc;
        }

        /// <summary>
        /// Each click toggles between hiding the description (splitter at full height) and showing
        /// its 50-pixel strip.
        /// </summary>
        private void OnHelp(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (m_help)
                splitContainer1.SplitterDistance = splitContainer1.Size.Height;
            else
                splitContainer1.SplitterDistance = splitContainer1.Size.Height - 50;


            m_help = !m_help;
        }

        private void OnSelectPlot(object sender, EventArgs e)
        {
            FillPlot();
        }

        private void OnResize(object sender, EventArgs e)
        {
        }


        bool m_help = false;
        /// <summary>
        /// The chart the pointer last entered. It stays null until one is entered, so zoom changes
        /// before that are not mirrored.
        /// </summary>
        ChartControl m_moused = null;
        /// <summary>
        /// The last image put on the clipboard, kept so it can be released on the next copy.
        /// </summary>
        Image m_copied = null;

        /// <summary>
        /// Both charts' VisibleRangeChanged events come here. Setting the other chart's zoom raises
        /// its own event, but that chart is not m_moused, so the handler returns and the copy does
        /// not bounce back.
        /// </summary>
        private void OnZoom(object sender, EventArgs e)
        {
            ChartControl cc = sender as ChartControl;

            if (sender != m_moused)
                return;

            ChartControl next = null;
            // The source chart is told apart by its Name, so renaming chartControlChrom would send
            // zoom to the wrong chart.
            if (cc.Name.Contains("Chrom"))
                next = chartControlPlot;
            else
                next = chartControlChrom;

            next.ZoomFactorX = cc.ZoomFactorX;
            next.ZoomFactorY = cc.ZoomFactorY;

            next.ZoomPositionX = cc.ZoomPositionX;
            next.ZoomPositionY = cc.ZoomPositionY;
        }



        private void OnMouseEnter(object sender, EventArgs e)
        {
            m_moused = sender as ChartControl;
        }

        private void OnKeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// Only the plot's KeyDown is wired here, so Ctrl+C copies the plot and never the
        /// chromatogram. Failures are ignored.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && (e.KeyCode == Keys.C))
            {
                try
                {
                    // The bitmap takes the chart's current on-screen size.
                    Image im = new Bitmap(chartControlPlot.Width, chartControlPlot.Height);
                    chartControlPlot.Draw(im);

                    Clipboard.SetImage(im);

                    // The clipboard may read the image when it is pasted, so only the image it
                    // held before is released.
                    if (m_copied != null)
                        m_copied.Dispose();
                    // Kept so the next copy can dispose it once another image has replaced it on
                    // the clipboard.
                    m_copied = im;

                }
                catch
                {
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private Syncfusion.Windows.Forms.Chart.ChartControl chartControlChrom;
        private System.Windows.Forms.TextBox textBoxDescription;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private Syncfusion.Windows.Forms.Tools.SplitContainerAdv splitContainerAdv1;
        private Syncfusion.Windows.Forms.Chart.ChartControl chartControlPlot;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private Syncfusion.Windows.Forms.Tools.ToolStripComboBoxEx toolStripComboBoxEx1;
        private Syncfusion.Windows.Forms.Tools.SuperToolTip superToolTip1;

        /// <summary>
        /// Lays out the description box below the two charts and the combo menu, and wires the
        /// handlers: VisibleRangeChanged and MouseEnter on both charts, KeyDown on the plot,
        /// TextChanged on the combo, and LinkClicked on the help link.
        /// </summary>
        private void InitializeComponent()
        {
            Syncfusion.Windows.Forms.Tools.ToolTipInfo toolTipInfo1 = new Syncfusion.Windows.Forms.Tools.ToolTipInfo();
            Syncfusion.Windows.Forms.Chart.ChartSeries chartSeries1 = new Syncfusion.Windows.Forms.Chart.ChartSeries();
            Syncfusion.Windows.Forms.Chart.ChartSeries chartSeries2 = new Syncfusion.Windows.Forms.Chart.ChartSeries();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainerAdv1 = new Syncfusion.Windows.Forms.Tools.SplitContainerAdv();
            this.chartControlPlot = new Syncfusion.Windows.Forms.Chart.ChartControl();
            this.chartControlChrom = new Syncfusion.Windows.Forms.Chart.ChartControl();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.toolStripComboBoxEx1 = new Syncfusion.Windows.Forms.Tools.ToolStripComboBoxEx();
            this.textBoxDescription = new System.Windows.Forms.TextBox();
            this.superToolTip1 = new Syncfusion.Windows.Forms.Tools.SuperToolTip(null);
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerAdv1)).BeginInit();
            this.splitContainerAdv1.Panel1.SuspendLayout();
            this.splitContainerAdv1.Panel2.SuspendLayout();
            this.splitContainerAdv1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.splitContainerAdv1);
            this.splitContainer1.Panel1.Controls.Add(this.linkLabel1);
            this.splitContainer1.Panel1.Controls.Add(this.menuStrip1);
            this.splitContainer1.Panel2.Controls.Add(this.textBoxDescription);
            this.splitContainer1.Panel2MinSize = 0;
            this.splitContainer1.Size = new System.Drawing.Size(561, 434);
            this.splitContainer1.SplitterDistance = 386;
            this.splitContainer1.TabIndex = 2;
            // 
            // splitContainerAdv1
            // 
            this.splitContainerAdv1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerAdv1.Location = new System.Drawing.Point(0, 27);
            this.splitContainerAdv1.Name = "splitContainerAdv1";
            this.splitContainerAdv1.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.splitContainerAdv1.Panel1.Controls.Add(this.chartControlPlot);
            this.splitContainerAdv1.Panel2.Controls.Add(this.chartControlChrom);
            this.splitContainerAdv1.Size = new System.Drawing.Size(561, 359);
            this.splitContainerAdv1.SplitterDistance = 240;
            this.splitContainerAdv1.TabIndex = 3;
            this.splitContainerAdv1.Text = "splitContainerAdv1";
            // 
            // chartControlPlot
            // 
            this.chartControlPlot.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chartControlPlot.Legend.Location = new System.Drawing.Point(452, 31);
            this.chartControlPlot.Location = new System.Drawing.Point(0, 0);
            this.chartControlPlot.Name = "chartControlPlot";
            this.chartControlPlot.PrimaryYAxis.ForceZero = true;
            this.chartControlPlot.ShowToolTips = true;
            this.chartControlPlot.Size = new System.Drawing.Size(561, 240);
            this.chartControlPlot.TabIndex = 0;
            this.chartControlPlot.Title.Name = "Default";
            toolTipInfo1.Body.Text = "Use Control-C to copy the image.";
            toolTipInfo1.Footer.Hidden = true;
            toolTipInfo1.Header.Hidden = true;
            toolTipInfo1.Separator = false;
            this.superToolTip1.SetToolTip(this.chartControlPlot, toolTipInfo1);
            this.chartControlPlot.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.chartControlPlot.VisibleRangeChanged += new System.EventHandler(this.OnZoom);
            this.chartControlPlot.MouseEnter += new System.EventHandler(this.OnMouseEnter);
            this.chartControlPlot.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress);
            // 
            // chartControlChrom
            // 
            this.chartControlChrom.ChartArea.BackInterior = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.Transparent);
            this.chartControlChrom.ChartInterior = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.Transparent);
            this.chartControlChrom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chartControlChrom.Legend.Location = new System.Drawing.Point(450, 31);
            this.chartControlChrom.Location = new System.Drawing.Point(0, 0);
            this.chartControlChrom.Name = "chartControlChrom";
            this.chartControlChrom.PrimaryXAxis.DesiredIntervals = 10;
            this.chartControlChrom.PrimaryXAxis.TitleColor = System.Drawing.SystemColors.ControlText;
            this.chartControlChrom.PrimaryYAxis.ForceZero = true;
            this.chartControlChrom.PrimaryYAxis.TitleColor = System.Drawing.SystemColors.ControlText;
            chartSeries1.Name = "Default0";
            chartSeries1.Text = "Default0";
            chartSeries2.Name = "Default1";
            chartSeries2.Text = "Default1";
            this.chartControlChrom.Series.Add(chartSeries1);
            this.chartControlChrom.Series.Add(chartSeries2);
            this.chartControlChrom.Size = new System.Drawing.Size(561, 112);
            this.chartControlChrom.TabIndex = 0;
            this.chartControlChrom.Title.Name = "Default";
            this.chartControlChrom.VisibleRangeChanged += new System.EventHandler(this.OnZoom);
            this.chartControlChrom.MouseEnter += new System.EventHandler(this.OnMouseEnter);
            // 
            // linkLabel1
            // 
            this.linkLabel1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.BackColor = System.Drawing.Color.White;
            this.linkLabel1.Location = new System.Drawing.Point(545, 373);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(13, 13);
            this.linkLabel1.TabIndex = 2;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "?";
            this.linkLabel1.Visible = false;
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnHelp);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripComboBoxEx1});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.menuStrip1.Size = new System.Drawing.Size(561, 27);
            this.menuStrip1.TabIndex = 4;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // toolStripComboBoxEx1
            // 
            this.toolStripComboBoxEx1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.toolStripComboBoxEx1.Name = "toolStripComboBoxEx1";
            this.toolStripComboBoxEx1.Size = new System.Drawing.Size(121, 23);
            this.toolStripComboBoxEx1.TextChanged += new System.EventHandler(this.OnSelectPlot);
            // 
            // textBoxDescription
            // 
            this.textBoxDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, 0);
            this.textBoxDescription.ForeColor = System.Drawing.Color.DarkGray;
            this.textBoxDescription.Location = new System.Drawing.Point(0, 0);
            this.textBoxDescription.Multiline = true;
            this.textBoxDescription.Name = "textBoxDescription";
            this.textBoxDescription.Size = new System.Drawing.Size(561, 44);
            this.textBoxDescription.TabIndex = 0;
            // 
            // superToolTip1
            // 
            this.superToolTip1.ToolTipDuration = 2;
            // 
            // RMDualVectorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "RMDualVectorControl";
            this.Size = new System.Drawing.Size(561, 434);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainerAdv1.Panel1.ResumeLayout(false);
            this.splitContainerAdv1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerAdv1)).EndInit();
            this.splitContainerAdv1.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
        }
    }//class

    /// <summary>
    /// A menu choice for FillPlot. Source 2 selects the MS2 scan table and other values the full
    /// scan table; Column is the DataTable column plotted against "Time".
    /// </summary>
    class MenuEntry
    {
        public int Source { get; set; }
        public string Column { get; set; }

        public MenuEntry(int s, string c)
        {
            Source = s;
            Column = c;
        }
    }
}//namespace
