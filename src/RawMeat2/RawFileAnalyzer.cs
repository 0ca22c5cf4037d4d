/*
 * Reads one mass-spectrometry raw file through the XDKDotNet reader and condenses it into summary
 * statistics, chromatogram lists and two DataTables of per-scan rows. The constructor only checks
 * that the file exists and allocates the lists, counters and empty tables. process() must run
 * before most results are read: it opens the file, fills the header values, walks every scan from
 * first to last, and creates the four ScanStatistics objects that the injection properties read.
 * In that walk, full-MS scans feed FullScanTable and the MS1 lists, and MS2 scans feed
 * MS2ScanTable, taking their precursor intensity from the peak list of the latest full scan. A
 * second pass bins base peaks to set IntensityCutoff, and MonitorMZ and MonitorMZTol are static,
 * so one setting applies to every analyzer.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;

namespace RawMeat2
{
    /// <summary>
    /// One instance handles one file. Counters, lists and tables only grow, so calling process()
    /// twice on the same instance adds a second set of rows and counts to the first.
    /// </summary>
    public class RawFileAnalyzer
    {

        /// <summary>
        /// One Pair per full-MS scan, built from its retention time and base-peak intensity, in
        /// scan order.
        /// </summary>
        public List<RawMeat2.Pair> MS1Chromatogram { get; set; }
        /// <summary>
        /// One Pair per MS2 scan, built from its retention time and base-peak intensity, in scan
        /// order.
        /// </summary>
        public List<RawMeat2.Pair> MS2Chromatogram { get; set; }
        /// <summary>
        /// One Pair per full-MS scan, built from its retention time and 1 for a lock scan or 0
        /// otherwise.
        /// </summary>
        public List<RawMeat2.Pair> Locks { get; set; }
        /// <summary>
        /// Retention time and current from the status log, added only for scans whose log has a
        /// matching label at an index above 0 and a value that converts.
        /// </summary>
        public List<RawMeat2.Pair> SourceCurrent { get; set; }
        /// <summary>
        /// Log10 of the precursor intensity for each MS2 scan whose precursor was found in the
        /// preceding full scan's peaks.
        /// </summary>
        public List<double> PrecursorIntensity { get; set; }
        /// <summary>
        /// Scan counts between consecutive full-MS scans, capped at HISTOBINS; these are the same
        /// values that ms2histo counts.
        /// </summary>
        public List<double> TopNSpacingValues { get; set; }

        public delegate void ProgressEventHandler(object sender, RawFileAnalyzerEventArgs e);

        /// <summary>
        /// Occurs periodically while the raw file is being processed.
        /// </summary>
        public event ProgressEventHandler ProgressEvent;

        /// <summary>
        /// DataTable containing MS (non ms2) scan summary information
        /// suitable for upload to the Passel2 database.
        /// </summary>
        public DataTable FullScanTable { get; set; }

        /// <summary>
        /// DataTable containing MS2 scan summary information suitable
        /// for upload to the Passel2 database.
        /// </summary>
        public DataTable MS2ScanTable { get; set; }

        /// <summary>
        /// Mass/Charge (m/z) value - if non-zero, the full scan table
        /// will contain a column containing the intensity of an ion
        /// with this mass.
        /// </summary>
        public static double MonitorMZ { get; set; }

        /// <summary>
        /// Mass tolerance to use when matching against the monitor
        /// mass - MonitorMZ
        /// </summary>
        public static double MonitorMZTol { get; set; }

        /// <summary>
        /// Charges above this value are counted in the last slot of charges, which has MAXCHG + 1
        /// entries.
        /// </summary>
        const int MAXCHG = 10;
        /// <summary>
        /// Full-scan spacings above this value go into the last of the HISTOBINS + 1 slots of
        /// ms2histo.
        /// </summary>
        const int HISTOBINS = 50;
        string rawfile;
        int maxintensity = 0;
        string[] scanfilters;
        /// <summary>
        /// Replaced in process() by the retention time of the first scan.
        /// </summary>
        double tstart = 0;
        /// <summary>
        /// Replaced in process() by the retention time of the last scan.
        /// </summary>
        double tstop = 999;
        double avgintensity = 0;
        double sigintensity = 0;
        bool isftms = false;
        /// <summary>
        /// This default is replaced by the reader's header value, then by the range parsed from the
        /// first full-MS filter that parses.
        /// </summary>
        double mzhigh = 1700;
        double mzlow = 100;
        /// <summary>
        /// Set by process() from the base-peak histogram; stays 0 when no scan has a positive base
        /// peak.
        /// </summary>
        double cut = 0;
        int firstscan = 0;
        int lastscan = 0;
        int ms2scans = 0;
        int fullmsscans = 0;
        string instrname = "";
        int errlogentries = 0;
        string errors = "";

        /// <summary>
        /// Counts of MS2 scans per charge state, indexed by charge.
        /// </summary>
        int[] charges = null;

        double ufilcnt = 0;
        double ufilmax = 0;
        double ufilmin = 999;
        double ufilsum = 0;
        double ufilsum2 = 0;

        double tgtsum = 0;
        double tgtcnt = 0;

        int[] ms2histo = null;
        /// <summary>
        /// Scan number of the last full-MS scan seen. It is 0 until the first one, which is why the
        /// first full scan records no spacing.
        /// </summary>
        int prevfullscan = 0;

        string date = "";
        string hwversion = "";
        string instmethod = "";
        string swversion = "";
        double resolution = 0;

        /// <summary>
        /// Created in process(), one per analyzer type and scan level, and null until then.
        /// </summary>
        ScanStatistics ssITMSFull = null;
        ScanStatistics ssITMSMsn = null;
        ScanStatistics ssFTMSFull = null;
        ScanStatistics ssFTMSMsn = null;

        bool m_skiptiming = false;
        /// <summary>
        /// Set once a full-MS filter's mass range has parsed, so later full scans skip the parsing.
        /// </summary>
        bool m_havefullms = false;

        /// <summary>
        /// These read the ScanStatistics objects built in process() and throw
        /// NullReferenceException if called before it.
        /// </summary>
        public string MS1FTMSInjection { get { return ssFTMSFull.Summary; } }
        public string MSnFTMSInjection { get { return ssFTMSMsn.Summary; } }
        public string MS1ITMSInjection { get { return ssITMSFull.Summary; } }
        public string MSnITMSInjection { get { return ssITMSMsn.Summary; } }
        public int MS1FTMSSaturation { get { return ssFTMSFull.Saturation; } }
        public int MSnFTMSSaturation { get { return ssFTMSMsn.Saturation; } }
        public int MS1ITMSSaturation { get { return ssITMSFull.Saturation; } }
        public int MSnITMSSaturation { get { return ssITMSMsn.Saturation; } }
        public Histogram MS1FTMSHisto { get { return ssFTMSFull.Histo; } }
        public Histogram MSnFTMSHisto { get { return ssFTMSMsn.Histo; } }
        public Histogram MS1ITMSHisto { get { return ssITMSFull.Histo; } }
        public Histogram MSnITMSHisto { get { return ssITMSMsn.Histo; } }
        public int UfilCount { get { return Convert.ToInt32(ufilcnt); } }

        public string Date { get { return date; } }
        public string HWVersion { get { return hwversion; } }
        public string SWVersion { get { return swversion; } }
        public string InstMethod { get { return instmethod; } }
        public double Resolution { get { return resolution; } }


        /// <summary>
        /// Reformats the user file MzHigh, average, standard deviation
        /// </summary>
        public string Ufil
        {

            get
            {

                // Without any recorded values the text is NONE, and no division by zero happens.
                if (ufilcnt == 0)
                {
                    return "NONE";
                }

                string uf = "[" + ufilmin + " <--> " + ufilmax + "] ";

                // avg is the mean. var = sum of squares - n*avg^2 is n times the population
                // variance, and sig = sqrt(var)/n. Example: values 1 and 3 give sum 4, sum2 10,
                // avg 2, var 2 and sig 1.414/2 = 0.707.
                double avg = ufilsum / ufilcnt;
                double var = ufilsum2 - avg * avg * ufilcnt;

                double sig = 0;

                if (var > 0)
                {
                    sig = Math.Sqrt(var) / ufilcnt;
                }

                uf += avg.ToString("F3") + " +/- " + sig.ToString("F3");

                return uf;
            }

        }


        public string Charges
        {

            get
            {
                string cha = "";

                // Lists slots 0 to MAXCHG-1 as index[count], then the last slot, which holds
                // charge MAXCHG and above, as +[count]. Example text: 2[40], 3[15], ..., +[1].
                for (int i = 0; i < MAXCHG; i++)
                {
                    cha += i.ToString() + "[" + charges[i].ToString() + "], ";
                }
                cha += "+[" + charges[MAXCHG].ToString() + "]";

                return cha;

            }

        }

        public string FullScanSpacing
        {

            get
            {
                string sp = "";

                // Same layout as Charges: bins 0 to HISTOBINS-1 as index[count], then the overflow
                // bin as +[count].
                for (int i = 0; i < HISTOBINS; i++)
                {
                    sp += i.ToString() + "[" + ms2histo[i].ToString() + "], ";
                }
                sp += "+[" + ms2histo[HISTOBINS].ToString() + "]";

                return sp;
            }
        }

        public double AvgTarget
        {
            get
            {
                double avg = 0;
                // Returns 0 instead of dividing when no target values are counted.
                if (tgtcnt > 0)
                {
                    avg = tgtsum / tgtcnt;
                }
                return avg;
            }

        }

        public string FileName
        {
            get
            {

                FileInfo fif = new FileInfo(rawfile);
                // Drops the last four characters of the file name, the extension with its dot, so
                // run01.raw gives run01. A name shorter than four characters makes Substring
                // throw.
                return fif.Name.Substring(0, fif.Name.Length - 4);
            }
        }

        /// <summary>
        /// An array of all the filters found in the raw file.
        /// After all the scans are processed, eg. after process() has been
        /// run on the rawfile, this will contain all the distinct scan filters
        /// that were found in the rawfile.
        /// </summary>
        public string[] ScanFilters { get { return scanfilters; } }
        /// <summary>
        /// E1 formats with one decimal in scientific notation; for example 1234567 becomes
        /// 1.2E+006.
        /// </summary>
        public string MaxIntensity { get { return maxintensity.ToString("E1"); } }
        public int FirstScan { get { return firstscan; } }
        public string Errors { get { return errors; } }
        public int LastScan { get { return lastscan; } }
        public int MS2Scans { get { return ms2scans; } }
        public int FullScans { get { return fullmsscans; } }
        public string Instrument { get { return instrname; } }
        public double MZHigh { get { return mzhigh; } }
        public double IntensityCutoff { get { return cut; } }
        public double MZLow { get { return mzlow; } }
        public string TStart { get { return tstart.ToString("F2"); } }
        public string TStop { get { return tstop.ToString("F2"); } }
        public bool IsFTMSScans { get { return isftms; } }
        /// <summary>
        /// Convert.ToInt32 rounds to the nearest integer, with halves going to the even value.
        /// </summary>
        public int AvgIntensity { get { return Convert.ToInt32(avgintensity); } }
        public double SigmaIntensity { get { return sigintensity; } }
        public bool SkipTimingCalculation { set { m_skiptiming = value; } }

        /// <summary>
        /// Initialize/allocate the internal DataTable that will store full scan
        /// summary information suitable for upload to the Passel2 database.
        /// </summary>
        /// <param name="name">Name of the DataTable</param>
        private void InitializeFullScanTable(string name)
        {

            // The columns match the fields that process() sets for each full scan. Any field not
            // set for a scan, such as FillTime when the trailer has no usable injection time,
            // stays DBNull.
            FullScanTable = new DataTable(name);

            GC.Collect();

            FullScanTable.Columns.Add("Scan", typeof(int));
            FullScanTable.Columns.Add("Time", typeof(double));
            FullScanTable.Columns.Add("TIC", typeof(double));
            FullScanTable.Columns.Add("Spray", typeof(double));
            FullScanTable.Columns.Add("Basepeak", typeof(double));
            FullScanTable.Columns.Add("FillTime", typeof(double));
            FullScanTable.Columns.Add("PrevTopN", typeof(int));
            FullScanTable.Columns.Add("Lock", typeof(int));
            FullScanTable.Columns.Add("MonitorMZ", typeof(double));

        }


        /// <summary>
        /// Initialize/allocate the internal DataTable that will store MS2 scan
        /// summary information suitable for upload to the Passel2 database.
        /// </summary>
        /// <param name="name">Name of the DataTable</param>
        private void InitializeMS2ScanTable(string name)
        {

            // Charge, FillTime, LogPrecursor and MZ are set only when found in the scan's trailer
            // or filter, so they stay DBNull otherwise.
            MS2ScanTable = new DataTable(name);

            GC.Collect();

            MS2ScanTable.Columns.Add("Scan", typeof(int));
            MS2ScanTable.Columns.Add("Time", typeof(double));
            MS2ScanTable.Columns.Add("TIC", typeof(double));
            MS2ScanTable.Columns.Add("Spray", typeof(double));
            MS2ScanTable.Columns.Add("LogPrecursor", typeof(double));
            MS2ScanTable.Columns.Add("FillTime", typeof(double));
            MS2ScanTable.Columns.Add("Charge", typeof(int));
            MS2ScanTable.Columns.Add("Basepeak", typeof(double));
            MS2ScanTable.Columns.Add("MZ", typeof(double));

        }

        /// <summary>
        /// RawFileAnalyzer constructor
        /// </summary>
        /// <param name="fn">Full file name, including file path for the raw file</param>
        public RawFileAnalyzer(string fn)
        {

            // HISTOBINS + 1 slots: bins 0 to HISTOBINS-1 plus an overflow bin.
            ms2histo = new int[HISTOBINS + 1];

            FileInfo fif = new FileInfo(fn);

            // The reader is not touched here; the file is opened only by process().
            if (!fif.Exists)
            {
                throw new Exception("Rawfile " + fn + " cannot be found.");
            }

            rawfile = fn;

            charges = new int[MAXCHG + 1];

            for (int i = 0; i <= MAXCHG; i++)
            {
                charges[i] = 0;
            }

            MS1Chromatogram = new List<RawMeat2.Pair>();
            MS2Chromatogram = new List<RawMeat2.Pair>();
            Locks = new List<RawMeat2.Pair>();
            SourceCurrent = new List<RawMeat2.Pair>();
            PrecursorIntensity = new List<double>();
            TopNSpacingValues = new List<double>();

            // Both tables are named after the file name including its extension.
            InitializeFullScanTable(fif.Name);

            InitializeMS2ScanTable(fif.Name);
        }

        /// <summary>
        /// Raises ProgressEvent synchronously on the thread running process(). With no subscribers
        /// it only builds the event args.
        /// </summary>
        protected virtual void OnProgress(string msg)
        {

            RawFileAnalyzerEventArgs e = new RawFileAnalyzerEventArgs();
            e.Message = msg;
            if (ProgressEvent != null)
            {
                ProgressEvent(this, e);
            }

        }

        public void process()
        {

            XDKDotNet.XRawDotNet rfw = new XDKDotNet.XRawDotNet();

            // Open returns a negative code on failure.
            int err = rfw.Open(rawfile);

            if (err < 0)
            {
                throw new Exception("Unable to open raw file " + rawfile);
            }

            rfw.SetCurrentController(0, 1);

            rfw.GetFirstSpectrumNumber(ref firstscan);
            rfw.GetLastSpectrumNumber(ref lastscan);

            // Both numbers being 0 is treated as an unreadable file. The reader is closed before
            // throwing because no later code in this method would close it.
            if ((firstscan == 0) && (lastscan == 0))
            {
                rfw.Close();
                throw new Exception("Rawfile first and last scan number is 0 - may be corrupt.");
            }

            rfw.GetMaxIntensity(ref maxintensity);

            object varfilters = null;

            int nfilt = 0;
            // The filter list comes back as an object and is cast to string[]; any other runtime
            // type would throw InvalidCastException.
            rfw.GetFilters(ref varfilters, ref nfilt);
            scanfilters = (string[])varfilters;

            rfw.GetHighMass(ref mzhigh);
            rfw.GetLowMass(ref mzlow);

            rfw.RTFromScanNum(firstscan, ref tstart);
            rfw.RTFromScanNum(lastscan, ref tstop);

            rfw.GetInstName(ref instrname);

            // Both an empty name and the long form map to the same short name, so later
            // comparisons, upper-cased or exact, see a single spelling.
            if (instrname.Equals(""))
            {
                instrname = "Exactive"; // not filled in for exactive
            }

            if (instrname.Equals("Thermo Exactive Orbitrap"))
            {
                instrname = "Exactive";
            }

            // Only the count is read here; the entries are fetched after the tune data.
            rfw.GetNumErrorLog(ref errlogentries);

            rfw.GetAcquisitionDate(ref date);
            rfw.GetInstHardwareVersion(ref hwversion);
            rfw.GetInstMethod(0, ref instmethod);
            rfw.GetInstSoftwareVersion(ref swversion);
            rfw.GetMassResolution(ref resolution);

            object varlabels = null;
            object varvalues = null;

            string[] labels = null;
            string[] values = null;

            double[,] data = null;
            int n = -1;
            int np = 0;

            // Label indexes for full-scan trailers, kept across all scans. getLabelIndex fills
            // them on the first match and reuses them, which assumes that every trailer lists its
            // labels in the same order.
            int fticidx = -1;
            int ditidx = -1;

            isftms = false;

            // Same per-method caches for MS2 trailers, kept separate from the full-scan indexes.
            int idxitinj = -1;
            int idxchg = -1;

            // these default values are the same as what
            // shows up on the window when you first open up
            // an orbitrap raw file.

            double limitITMSFull = 100; //linear trap limit, ion trap
            double limitITMSMsn = 100; //linear trap limit, linear trap
            double limitFTMSFull = 100; //orbitrap ion target, orbitrap max ion time
            double limitFTMSMsn = 100; //orbitrap ion target, ls maxion time
            int ntune = 0;
            int tidx = 0;

            // tidx is 1 when tune data exists, so tidx - 1 addresses the first tune entry. With no
            // tune data it is 0, the call gets -1, and the catch below absorbs any exception.
            rfw.GetNumTuneData(ref ntune);

            if (ntune > 0)
            {
                tidx = 1;
            }

            // Only instrument names containing LTQ read limits from the tune data; others keep the
            // defaults of 100.
            if (instrname.ToUpper().Contains("LTQ"))
            {

                try
                {

                    varlabels = null;
                    varvalues = null;

                    rfw.GetTuneData(tidx - 1, ref varlabels, ref varvalues, ref np);
                    labels = (string[])varlabels;
                    values = (string[])varvalues;
                    // Fixed positions in the tune value list. A shorter list throws
                    // IndexOutOfRangeException, which is caught, so assignments made before the
                    // failing one keep their new values and the rest stay at 100.
                    limitITMSFull = Convert.ToDouble(values[34]);
                    limitITMSMsn = Convert.ToDouble(values[38]);
                    limitFTMSFull = Convert.ToDouble(values[40]);
                    limitFTMSMsn = Convert.ToDouble(values[44]);

                }
                catch (Exception ex1)
                {
                    Console.WriteLine(ex1.Message);
                }
            }


            // Each ScanStatistics gets its tune-file ion-time limit, which the Saturation
            // properties are compared against.
            ssFTMSFull = new ScanStatistics(0, limitFTMSFull);
            ssFTMSMsn = new ScanStatistics(0, limitFTMSMsn);
            ssITMSFull = new ScanStatistics(0, limitITMSFull);
            ssITMSMsn = new ScanStatistics(0, limitITMSMsn);

            errors = "";

            // Reads at most 100 entries, each written as {RT=time}message, with no separator
            // between entries.
            for (int i = 0; i < Math.Min(errlogentries, 100); i++)
            {
                double rt = 0;
                string errmsg = null;
                rfw.GetErrorLogItem(i, ref rt, ref errmsg);
                errors += "{RT=" + rt + "}" + errmsg;

            }

            // NONE marks an empty log. With more than 100 entries the text is never empty, so the
            // truncation note follows the entries.
            if (errors.Equals(""))
            {
                errors = "NONE";
            }

            if (errlogentries > 100)
            {
                errors += "!!! ERROR LIST TRUNCATED. More than 100 in the raw file.";
            }

            // Running sums for the mean and standard deviation of full-MS base-peak intensity,
            // plus its maximum, which later sizes the histogram bins.
            double mstot = 0;
            double mssig = 0;
            double mshigh = 0;
            int mscnt = 0;

            // Each scan goes through the spray lookup, then the full-MS branch, then the MS2
            // branch. A filter that matches both tests adds a row to each table.
            for (int scan = firstscan; scan <= lastscan; scan++)
            {


                string filter = null;
                rfw.GetFilterForScanNum(scan, ref filter);

                // fupper drives the analyzer and scan-type tests. The ms2 position used for the
                // precursor parse is found in the original filter, so that search is
                // case-sensitive.
                string fupper = filter.ToUpper();

                // isftms latches: once any FTMS filter has been seen, the file counts as FTMS. Each
                // injection time goes to the statistics of its own scan's analyzer.
                if (fupper.Contains("FTMS"))
                {
                    isftms = true;
                }

                // Progress is reported once every 10 scans.
                if ((scan % 10) == 0)
                {
                    OnProgress(scan + "/" + lastscan);
                }

                // spray stays 0 when the status log has no current label or the read fails, and
                // that 0 goes into the Spray column of both tables.
                double spray = 0;

                try
                {
                    double rt = 0;
                    varlabels = null;
                    varvalues = null;

                    rfw.GetStatusLogForScanNum(scan, ref rt, ref varlabels, ref varvalues, ref np);
                    labels = (string[])varlabels;
                    values = (string[])varvalues;

                    if (labels != null)
                    {
                        // Reset for each scan, so the label search runs again every time. A match
                        // at index 0 fails the idxsrc > 0 test below.
                        int idxsrc = -1;

                        if (instrname.ToUpper().Equals("EXACTIVE"))
                        {
                            // One instrument name uses the Spray Current label and all others use
                            // Source Current. Matching is by substring, so any label containing
                            // that text counts.
                            getLabelIndex(labels, "Spray Current", ref idxsrc);
                        }
                        else
                        {
                            getLabelIndex(labels, "Source Current", ref idxsrc);
                        }

                        if (idxsrc > 0)
                        {
                            spray = Convert.ToDouble(values[idxsrc]);
                            SourceCurrent.Add(new Pair(rt, spray));
                        }
                    }
                }
                catch
                {
                    // do nothing
                }

                /* Parse the fullms filter line for mass range it contains [100-1400]*/
                if (fupper.Contains(" MS ") || fupper.Contains("Q1MS"))
                {

                    // Only the first full-MS filter that parses is used. Example: a filter ending
                    // in [350.00-1800.00] gives mzlow 350 and mzhigh 1800. If the text cannot be
                    // cut or converted, the catch keeps the old values and the next full scan
                    // tries again.
                    if (m_havefullms == false)
                    {
                        try
                        {
                            int bidx = filter.IndexOf("[");
                            int midx = filter.IndexOf("-", bidx + 1);
                            int eidx = filter.IndexOf("]", midx + 1);

                            string thelo = filter.Substring(bidx + 1, midx - bidx - 1);
                            string thehi = filter.Substring(midx + 1, eidx - midx - 1);
                            mzlow = Convert.ToDouble(thelo);
                            mzhigh = Convert.ToDouble(thehi);
                            m_havefullms = true;
                        }
                        catch
                        {
                        }
                    }

                    DataRow nrow = FullScanTable.NewRow();

                    nrow["Scan"] = scan;

                    fullmsscans++;

                    int npackets = 0;
                    int nchannels = 0;
                    bool uniformtime = false;
                    double starttime = 0;
                    double lowmass = 0;
                    double highmass = 0;
                    double tic = 0;
                    double basepeakmass = 0;
                    double basepeakintensity = 0;
                    double frequency = 0;

                    // Only tic and basepeakintensity from the header are used here.
                    rfw.GetScanHeaderInfoForScanNum(scan, ref npackets, ref starttime, ref lowmass, ref highmass, ref tic, ref basepeakmass, ref basepeakintensity, ref nchannels, ref uniformtime, ref frequency);

                    double rt = 0;

                    // The retention time comes from RTFromScanNum rather than from the header's
                    // starttime.
                    rfw.RTFromScanNum(scan, ref rt);

                    MS1Chromatogram.Add(new RawMeat2.Pair(rt, basepeakintensity));

                    nrow["Time"] = rt;
                    nrow["TIC"] = tic;
                    nrow["Spray"] = spray;
                    nrow["Basepeak"] = basepeakintensity;

                    mstot += basepeakintensity;
                    mssig += basepeakintensity * basepeakintensity;

                    if (basepeakintensity > mshigh)
                    {
                        mshigh = basepeakintensity;
                    }

                    mscnt++;

                    bool islock = false;

                    varlabels = null;
                    varvalues = null;

                    rfw.GetTrailerExtraForScanNum(scan, ref varlabels, ref varvalues, ref np);
                    labels = (string[])varlabels;
                    values = (string[])varvalues;

                    if (labels != null)
                    {

                        // Both indexes are cached for later full scans. Because ditidx > 0 is
                        // required, an injection time stored at label 0 is never used.
                        getLabelIndex(labels, "Injection Time", ref ditidx);
                        getLabelIndex(labels, "FT Analyzer Message", ref fticidx);

                        if (ditidx > 0)
                        {

                            try
                            {
                                // A value that does not convert skips the statistics, the lock
                                // test and FillTime for this scan, leaving FillTime DBNull.
                                double injtime = Convert.ToDouble(values[ditidx]);

                                if (fupper.Contains("FTMS"))
                                {
                                    ssFTMSFull.add(injtime);
                                }
                                if (!fupper.Contains("FTMS"))
                                {
                                    ssITMSFull.add(injtime);
                                }

                                // A trailer without an FT analyzer message leaves fticidx at -1
                                // and the scan is not a lock scan.
                                if ((instrname.ToUpper().Contains("ORBI")) && (fticidx >= 0) && (values[fticidx].ToUpper().Contains("LOCK")))
                                {
                                    islock = true;
                                }

                                nrow["FillTime"] = injtime;

                            }
                            catch
                            {
                            }

                        }

                    }

                    // For this instrument name the lock flag comes only from the filter text,
                    // replacing any result of the trailer test above.
                    if (instrname.ToUpper().Equals("EXACTIVE"))
                    {

                        islock = (fupper.Contains("LOCK"));
                    }

                    Locks.Add(new RawMeat2.Pair(rt, islock ? 1 : 0));
                    nrow["Lock"] = islock ? 1 : 0;
                    // Stays 0 for the first full scan, which has no previous full scan to measure
                    // from.
                    nrow["PrevTopN"] = 0;

                    // prevfullscan holds the scan number of the previous full scan.
                    // sbin is the number of scans between two consecutive full scans. Example:
                    // full scans 100 and 111 give sbin = 10. Spacings above HISTOBINS go into the
                    // last bin, which is why ms2histo has HISTOBINS + 1 slots.
                    if (prevfullscan > 0)
                    {
                        int sbin = scan - prevfullscan - 1;

                        if (sbin > HISTOBINS)
                        {
                            sbin = HISTOBINS;
                        }
                        ms2histo[sbin]++;

                        nrow["PrevTopN"] = sbin;
                        TopNSpacingValues.Add(Convert.ToDouble(sbin));
                    }

                    prevfullscan = scan;

                    /* If you have both the scan label data (like FTMS) and the
                     * line scan data (like from the ITMS) use the label data because
                       it seems to be more accurate */

                    if (filter.ToUpper().Contains("FTMS"))
                    {
                        // The label array has six rows, so its element count divided by 6 is the
                        // peak count. Row 0 holds m/z and row 1 holds intensity, as the loops
                        // below read them.
                        object varflags = null;
                        rfw.GetLabelData(ref varlabels, ref varflags, ref scan);
                        data = (double[,])varlabels;
                        n = data.Length / 6;
                    }
                    else
                    {
                        double peakwidth = 0.0;

                        object varmasslist = null;
                        object varflags = null;
                        n = 0;
                        bool centroid = true;
                        // Asks for a centroided mass list with no filter or range arguments. When
                        // no peaks come back n is 0, so data is left as before but not read.
                        rfw.GetMassListFromScanNum(scan, null, 0, 0, 0, centroid, ref peakwidth, ref varmasslist, ref varflags, ref n);

                        if (n > 0)
                        {
                            data = (double[,])varmasslist;

                        }

                    }

                    // -1 means no peak qualified. With MonitorMZ and MonitorMZTol both at their
                    // default of 0, the tolerance test can never be true, so the column stays -1.
                    nrow["MonitorMZ"] = -1;

                    for (int i = 0; i < n; i++)
                    {

                        double mz = data[0, i];

                        // Each peak within MonitorMZTol of MonitorMZ and above intensity 1000
                        // overwrites the column, so the last such peak in list order wins.
                        // Example: with MonitorMZ 445.12 and tolerance 0.01, peaks at 445.115
                        // (2000) and 445.125 (5000) leave 445.125.
                        if (Math.Abs(mz - RawFileAnalyzer.MonitorMZ) < RawFileAnalyzer.MonitorMZTol)
                        {
                            double intensity = data[1, i];

                            if (intensity > 1000)
                            {
                                nrow["MonitorMZ"] = mz;
                            }
                        }

                    }

                    FullScanTable.Rows.Add(nrow);

                }

                // Matched against the upper-cased filter, so both ms2 and MS2 count.
                if (filter.ToUpper().Contains("MS2"))
                {
                    double rt = 0;

                    rfw.RTFromScanNum(scan, ref rt);

                    ms2scans++;

                    DataRow nrow = MS2ScanTable.NewRow();

                    nrow["Scan"] = scan;
                    nrow["Time"] = rt;
                    nrow["Spray"] = spray;
                    varlabels = null;
                    varvalues = null;
                    rfw.GetTrailerExtraForScanNum(scan, ref varlabels, ref varvalues, ref np);
                    values = (string[])varvalues;
                    labels = (string[])varlabels;

                    if (labels != null)
                    {

                        // Charge is read only when the label exists and the instrument name is not
                        // the exact short name set earlier. Negative charges are skipped. Example:
                        // charge 12 is counted in charges[10] and written as 10.
                        getLabelIndex(labels, "Charge", ref idxchg);

                        if ((idxchg >= 0) && (!instrname.Equals("Exactive")))
                        {
                            int icharge = Convert.ToInt32(values[idxchg]);

                            if (icharge >= 0)
                            {
                                if (icharge > MAXCHG) { icharge = MAXCHG; }
                                charges[icharge]++;
                                nrow["Charge"] = icharge;
                            }

                        }

                        // Kept in its own cache, independent of ditidx. As with full scans, an
                        // index of 0 is not used.
                        getLabelIndex(labels, "Injection Time", ref idxitinj);

                        if (idxitinj > 0)
                        {

                            try
                            {
                                double injtime = Convert.ToDouble(values[idxitinj]);

                                if (fupper.Contains("FTMS"))
                                {
                                    ssFTMSMsn.add(injtime);
                                }

                                if (!fupper.Contains("FTMS"))
                                {
                                    ssITMSMsn.add(injtime);
                                }

                                nrow["FillTime"] = injtime;
                            }
                            catch
                            {
                            }

                        }



                    }

                    int npackets = 0;
                    int nchannels = 0;
                    bool uniformtime = false;
                    double starttime = 0;
                    double lowmass = 0;
                    double highmass = 0;
                    double tic = 0;
                    double basepeakmass = 0;
                    double basepeakintensity = 0;
                    double frequency = 0;

                    // Only tic and basepeakintensity from the header are used.
                    rfw.GetScanHeaderInfoForScanNum(scan, ref npackets, ref starttime, ref lowmass, ref highmass, ref tic, ref basepeakmass, ref basepeakintensity, ref nchannels, ref uniformtime, ref frequency);

                    MS2Chromatogram.Add(new RawMeat2.Pair(rt, basepeakintensity));
                    nrow["TIC"] = tic;
                    nrow["Basepeak"] = basepeakintensity;

                    int ms2idx = filter.IndexOf("ms2");
                    int atidx = filter.IndexOf("@");
                    int bracketidx = filter.IndexOf("[");

                    double mz = 0;

                    try
                    {

                        if (instrname.ToUpper().Equals("TSQ"))
                        {
                            string smass = filter.Substring(ms2idx + 4, bracketidx - ms2idx - 4);
                            mz = Convert.ToDouble(smass);
                        }
                        else
                        {
                            string smass = filter.Substring(ms2idx + 4, atidx - ms2idx - 4);
                            mz = Convert.ToDouble(smass);
                        }

                    }
                    catch
                    {
                    }

                    // mz stays 0 if the text could not be cut or converted, and then MZ and
                    // LogPrecursor stay DBNull.
                    if (mz > 0)
                    {
                        nrow["MZ"] = mz;

                        try
                        {
                            // get intensity of precursor
                            double precintensity = 0;

                            // data and n still hold the peaks of the most recent full scan, so the
                            // precursor is looked up in that survey spectrum. Before any full scan
                            // n is -1 and nothing is searched. The highest intensity within 0.01
                            // of mz is kept.
                            for (int i = 0; i < n; i++)
                            {

                                double m = data[0, i];

                                if (Math.Abs(m - mz) < 0.01)
                                {
                                    double y = data[1, i];

                                    if (y > precintensity)
                                    {
                                        precintensity = y;
                                    }
                                }
                            }

                            if (precintensity > 0)
                            {
                                // Example: a precursor intensity of 2.5e6 gives 6.40.
                                double logprecintensity = Math.Log10(precintensity);
                                PrecursorIntensity.Add(logprecintensity);
                                nrow["LogPrecursor"] = logprecintensity;

                            }

                        }
                        catch
                        {
                        }

                    }
                    MS2ScanTable.Rows.Add(nrow);

                }

            }

            // now do histogram

            double incr = mshigh / 1001;

            // 1001 slots, of which only 0 to 999 are filled because of the clamp below.
            int[] histo = new int[1001];

            for (int i = 0; i < 1000; i++)
            {
                histo[i] = 0;
            }

            double fullcnt = 0;

            // incr is 0 when no full-MS scan had a positive base peak. The second pass is then
            // skipped and cut stays 0.
            if (incr > 0)
            {

                // This pass rereads every scan header and bins every scan whose filter lacks MS2,
                // not only those the first pass counted as full-MS.
                for (int scan = firstscan; scan <= lastscan; scan++)
                {
                    string filter = null;
                    rfw.GetFilterForScanNum(scan, ref filter);

                    if (!filter.ToUpper().Contains("MS2"))
                    {
                        int npackets = 0;
                        int nchannels = 0;
                        bool uniformtime = false;
                        double starttime = 0;
                        double lowmass = 0;
                        double highmass = 0;
                        double tic = 0;
                        double basepeakmass = 0;
                        double basepeakintensity = 0;
                        double frequency = 0;

                        rfw.GetScanHeaderInfoForScanNum(scan, ref npackets, ref starttime, ref lowmass, ref highmass, ref tic, ref basepeakmass, ref basepeakintensity, ref nchannels, ref uniformtime, ref frequency);

                        // Bins the base peak intensity into one of 1000 buckets of width mshigh/1001.
                        // The clamp to 999 keeps the largest values, whose quotient reaches 1000,
                        // inside the array. Example: mshigh = 1001e6 gives incr = 1e6, so a base
                        // peak of 5.5e6 lands in bin 5.
                        int h = (int)Math.Floor(basepeakintensity / incr);
                        if (h > 999)
                        {
                            h = 999;
                        }
                        histo[h]++;
                        fullcnt++;
                    }
                }

            }

            int scnt = 0;

            // Adds counts from the top bin down until more than half of the binned scans are at or
            // above the current bin, then sets cut to that bin's lower edge. Example: with 10
            // scans, 4 above bin 500 and 2 in it, the total reaches 6 at bin 500, so cut = 500 *
            // incr. With fullcnt 0 the test never passes.
            for (int h = 999; h >= 0; h--)
            {
                scnt += histo[h];
                if (scnt > fullcnt * 0.5)
                {
                    cut = incr * h;
                    break;
                }
            }

            // Closed only after the second pass, which still reads from the file.
            rfw.Close();

            // Population statistics: var is the mean of squares minus the square of the mean.
            // Example: base peaks 2 and 4 give mean 3, var 10 - 9 = 1 and sigma 1. A var of 0 or
            // below leaves sigma at 0.
            if (mscnt > 0)
            {
                avgintensity = mstot / mscnt;
                double var = mssig / mscnt - avgintensity * avgintensity;
                if (var > 0)
                {
                    sigintensity = Math.Sqrt(var);
                }
            }

        }

        /// <summary>
        /// Finds the first label containing key as a substring and stores its index in lidx. If
        /// lidx is already positive it is returned without searching, so the caller's variable acts
        /// as a per-label cache. No match returns -1 and leaves lidx unchanged. A match at index 0
        /// is stored but, being not positive, does not stop later searches.
        /// </summary>
        private int getLabelIndex(string[] labels, string key, ref int lidx)
        {

            if (lidx > 0)
            {
                return lidx;
            }

            for (int i = 0; i < labels.Length; i++)
            {

                if (labels[i].Contains(key))
                {

                    lidx = i;
                    return i;
                }

            }

            return -1;

        }




    }
}
