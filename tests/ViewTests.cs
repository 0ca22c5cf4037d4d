/*
 * Tests that drive the program's window on sample raw files. Start resets the static file list and
 * loads the files while capturing console output, then builds a RawMeatForm, and the tests expect
 * its view to show the loaded files. Field reads private controls by reflection and Raise calls
 * protected event methods, so menu choices, mouse zoom and key presses can be simulated without a
 * screen user. The file list and the analyzer's monitor settings are static, so each test sets
 * them up itself before building a view.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RawMeat2;
using Syncfusion.Windows.Forms.Chart;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The program's start and its view, on the sample files the README names.
    /// </summary>
    public class ViewTests
    {
        /// <summary>
        /// Expected text of the view's description box, compared exactly.
        /// </summary>
        const string Description = "Left: one measure of every scan, chosen from the menu; right: each file's MS1 base peak chromatogram.";

        static string Sample(string name)
        {
            // Resolves against the test run's base directory, so the sample files must sit in a
            // samples folder beside the test binaries.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples", name);
        }

        static T Field<T>(object o, string name)
        {
            // A misspelt name makes GetField return null and the call throw, and a field of
            // another type fails the cast.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Raises a control's event through its protected On... method, as Windows Forms does.
        /// </summary>
        static void Raise(Control c, string method, EventArgs e)
        {
            // The method is looked up on Control, but Invoke dispatches virtually, so a chart's
            // own override of OnMouseWheel or OnKeyDown still runs.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
        }

        /// <summary>
        /// The window as the program starts it on the two sample files, and what it wrote.
        /// </summary>
        static RawMeatForm Start(out string console)
        {
            // RAFs is static, so files left over from an earlier test would otherwise be counted
            // again.
            RawMeatForm.RAFs.Clear();
            TextWriter stdout = Console.Out;
            StringWriter output = new StringWriter();
            // Console output is captured so the loader's progress and error lines can be checked.
            Console.SetOut(output);
            try
            {
                // missing.raw is not among the samples; the loader is expected to report it and
                // carry on with the other two.
                RawMeatForm.LoadFiles(new[] { Sample("orbitrap.raw"), Sample("ltq.raw"), Sample("missing.raw") });
            }
            finally
            {
                // Restored in finally so a throwing load cannot leave later tests writing into
                // this StringWriter.
                Console.SetOut(stdout);
            }
            console = output.ToString();
            return new RawMeatForm();
        }

        [Fact]
        public void StartsOnTwoFilesAndLeavesOutAMissingOne()
        {
            string console;
            using (RawMeatForm form = Start(out console))
            {
                Assert.Contains("orbitrap.raw: 50/50", console);
                Assert.Contains("Rawfile " + Sample("missing.raw") + " cannot be found.", console);
                // FileName holds the bare name, without directory or extension.
                Assert.Equal(new[] { "orbitrap", "ltq" }, RawMeatForm.RAFs.Select(r => r.FileName));
                // Loading alone is expected to set these static monitor values.
                Assert.Equal(445.12, RawFileAnalyzer.MonitorMZ);
                Assert.Equal(0.01, RawFileAnalyzer.MonitorMZTol);

                RMDualVectorControl view = (RMDualVectorControl)form.Controls[0];
                Assert.Equal(view.CommonName(), form.Text);
                Assert.Equal(Description, Field<TextBox>(view, "textBoxDescription").Text);

                // One chromatogram line a file, in the first two colours.
                ChartControl chrom = Field<ChartControl>(view, "chartControlChrom");
                Assert.Equal(new[] { Color.Red, Color.Black }, chrom.Series.Select(s => s.Style.Interior.Color));
                // Each series' Y values must match its file's chromatogram point for point, in
                // file order.
                Assert.Equal(RawMeatForm.RAFs.Select(r => r.MS1Chromatogram.Select(p => p.v)), chrom.Series.Select(s => s.Points.Select(p => p.Y)));
            }
        }

        [Fact]
        public void PlotsEveryMeasureOfEachFile()
        {
            string console;
            using (RawMeatForm form = Start(out console))
            {
                RMDualVectorControl view = (RMDualVectorControl)form.Controls[0];
                ToolStripComboBox menu = Field<ToolStripComboBox>(view, "toolStripComboBoxEx1");
                ChartControl plot = Field<ChartControl>(view, "chartControlPlot");
                ChartControl chrom = Field<ChartControl>(view, "chartControlChrom");
                Assert.Equal(11, menu.Items.Count);
                Assert.Equal("MS1 Spray", menu.Text);

                // Indexed like the menu: entries 0 to 5 read FullScanTable and 6 to 10 read
                // MS2ScanTable, so "Spray" and "FillTime" each appear twice, once per table.
                string[] columns = { "Spray", "TIC", "FillTime", "PrevTopN", "Lock", "MonitorMZ", "LogPrecursor", "Spray", "Basepeak", "FillTime", "Charge" };
                for (int m = 0; m < columns.Length; m++)
                {
                    menu.SelectedIndex = m;
                    Assert.Equal(2, plot.Series.Count);
                    for (int f = 0; f < 2; f++)
                    {
                        DataTable table = m < 6 ? RawMeatForm.RAFs[f].FullScanTable : RawMeatForm.RAFs[f].MS2ScanTable;
                        // Negative values are dropped before comparing, so a row with -1 in the
                        // column is expected to be missing from the plot.
                        double[] ys = table.Rows.Cast<DataRow>().Select(r => Convert.ToDouble(r[columns[m]])).Where(y => y >= 0).ToArray();
                        Assert.NotEmpty(ys);
                        Assert.Equal(ys, plot.Series[f].Points.Select(p => p.Y));
                        Assert.Equal(new[] { Color.Red, Color.Black }[f], plot.Series[f].Style.Symbol.Color);
                    }
                    // Both charts open on the chromatogram's time span.
                    Assert.Equal(new[] { chrom.PrimaryXAxis.Range.Min, chrom.PrimaryXAxis.Range.Max }, new[] { plot.PrimaryXAxis.Range.Min, plot.PrimaryXAxis.Range.Max });
                    Assert.Equal("e3", plot.PrimaryYAxis.Format);
                }

                // Running Process again refills the menu; text that is no measure (typed) leaves
                // the plot empty.
                view.Process();
                Assert.Equal("MS1 Spray", menu.Text);
                // Typed text that names no measure clears the plot rather than keeping the last
                // one.
                menu.Text = "MS1 T";
                Assert.Empty(plot.Series);

                // A file whose table lacks the measure is left out, and the files after it stay.
                RawMeatForm.RAFs[0].FullScanTable.Columns.Remove("TIC");
                menu.Text = "MS1 TIC";
                // With TIC gone from the first file, the single series left is the second file's,
                // one point per full scan.
                Assert.Equal(RawMeatForm.RAFs[1].FullScanTable.Rows.Count, plot.Series.Single().Points.Count);
            }
        }

        [Fact]
        public void YFormatShowsANarrowRange()
        {
            // Two full scans whose only difference is a source current of 2.5000 against 2.5004.
            RawFileAnalyzer raf = new RawFileAnalyzer(RawFiles.Write("narrow.raw", "Instrument|Orbitrap Velos",
                "Scan|1.0|FTMS + p NSI Full ms [400.00-1600.00]", "Status|Voltage|1.8", "Status|Source Current (uA)|2.5000",
                "Scan|1.1|FTMS + p NSI Full ms [400.00-1600.00]", "Status|Voltage|1.8", "Status|Source Current (uA)|2.5004"));
            raf.process();
            RawMeatForm.RAFs = new List<RawFileAnalyzer> { raf };
            RMDualVectorControl view = new RMDualVectorControl();
            // A view built by hand gets the list through SetRAFs, and its charts are filled only
            // once Process runs.
            view.SetRAFs(ref RawMeatForm.RAFs);
            view.Process();
            // A range of 0.0004 needs ceil(-log10(0.0004) + 2) = 6 digits.
            Assert.Equal("e6", Field<ChartControl>(view, "chartControlPlot").PrimaryYAxis.Format);
        }

        [Fact]
        public void ZoomOnOneChartIsFollowedByTheOther()
        {
            string console;
            using (RawMeatForm form = Start(out console))
            {
                RMDualVectorControl view = (RMDualVectorControl)form.Controls[0];
                ChartControl plot = Field<ChartControl>(view, "chartControlPlot");
                ChartControl chrom = Field<ChartControl>(view, "chartControlChrom");

                // The chromatogram zooms in time only.
                Raise(chrom, "OnMouseEnter", EventArgs.Empty);
                // One wheel notch (delta 120) gives factor 0.8 with position (1 - 0.8) / 2 = 0.1,
                // so the zoom stays centred; Y is untouched.
                Raise(chrom, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, 120));
                Assert.Equal(new[] { 0.8, 0.1, 1, 0 }, new[] { chrom.ZoomFactorX, chrom.ZoomPositionX, chrom.ZoomFactorY, chrom.ZoomPositionY }, new ToleranceComparer());
                // The plot copies the chromatogram's X zoom only.
                Assert.Equal(new[] { 0.8, 0.1, 1, 0 }, new[] { plot.ZoomFactorX, plot.ZoomPositionX, plot.ZoomFactorY, plot.ZoomPositionY }, new ToleranceComparer());

                // The plot zooms both ways, and the chromatogram follows.
                Raise(plot, "OnMouseEnter", EventArgs.Empty);
                // The pointer enters the plot first, as a real mouse would, before the wheel turns
                // over it.
                Raise(plot, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, 120));
                // A second notch on the plot: X factor 0.8 × 0.8 = 0.64, position 0.1 + (0.8 -
                // 0.64) / 2 = 0.18; Y now zooms too, to 0.8 at 0.1.
                Assert.Equal(new[] { 0.64, 0.18, 0.8, 0.1 }, new[] { chrom.ZoomFactorX, chrom.ZoomPositionX, chrom.ZoomFactorY, chrom.ZoomPositionY }, new ToleranceComparer());
            }
        }

        /// <summary>
        /// Compares zoom values to within 1e-9, since factors like 0.8 × 0.8 are not exact in
        /// binary.
        /// </summary>
        class ToleranceComparer : IEqualityComparer<double>
        {
            public bool Equals(double a, double b)
            {
                return Math.Abs(a - b) < 1e-9;
            }

            public int GetHashCode(double d)
            {
                // A constant hash keeps near-equal values from being told apart by hashing before
                // Equals is asked.
                return 0;
            }
        }

        [Fact]
        public void ControlCCopiesThePlotImage()
        {
            string console;
            using (RawMeatForm form = Start(out console))
            {
                ChartControl plot = Field<ChartControl>(form.Controls[0], "chartControlPlot");
                // Seeding text first makes ContainsImage false, so the later true can only come
                // from the key press.
                Clipboard.SetText("before");
                Assert.False(Clipboard.ContainsImage());
                // Control and C are combined into one KeyData value, as Windows Forms reports the
                // shortcut.
                Raise(plot, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.C));
                Assert.True(Clipboard.ContainsImage());
            }
        }
    }
}
