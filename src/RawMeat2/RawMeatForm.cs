using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Windows.Forms;

namespace RawMeat2
{
    /// <summary>
    /// The main window: analyzes the raw files named on the command line and shows them in one
    /// RMDualVectorControl.
    /// </summary>
    public class RawMeatForm : Form
    {
        /// <summary>
        /// The analyzed files, read by the view.
        /// </summary>
        public static List<RawFileAnalyzer> RAFs = new List<RawFileAnalyzer>();

        public RawMeatForm()
        {
            RMDualVectorControl view = new RMDualVectorControl();
            view.Dock = DockStyle.Fill;
            view.Name = "MS1 Chromatogram and Scan Measures";
            view.SetDescription("Left: one measure of every scan, chosen from the menu; right: each file's MS1 base peak chromatogram.");
            Controls.Add(view);
            Size = new System.Drawing.Size(900, 650);

            IMeat meat = view;
            meat.SetRAFs(ref RAFs);
            meat.Process();
            Text = meat.CommonName();
        }

        /// <summary>
        /// Reads the settings, then analyzes each file and adds it to RAFs; a file that fails is
        /// left out, with the reason written to the console.
        /// </summary>
        public static void LoadFiles(string[] files)
        {
            RawFileAnalyzer.MonitorMZ = Convert.ToDouble(ConfigurationManager.AppSettings["MonitorMZ"], CultureInfo.InvariantCulture);
            RawFileAnalyzer.MonitorMZTol = Convert.ToDouble(ConfigurationManager.AppSettings["MonitorMZTol"], CultureInfo.InvariantCulture);

            foreach (string file in files)
            {
                try
                {
                    RawFileAnalyzer raf = new RawFileAnalyzer(file);
                    raf.ProgressEvent += (sender, e) => Console.WriteLine(file + ": " + e.Message);
                    raf.process();
                    RAFs.Add(raf);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        [STAThread]
        static void Main(string[] args)
        {
            LoadFiles(args);
            Application.EnableVisualStyles();
            Application.Run(new RawMeatForm());
        }
    }
}
