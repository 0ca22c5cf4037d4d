/*
 * Checks the raw-file analysis end to end. Each test writes a small tab-separated raw file through
 * RawFiles.Write and runs it through RawFileAnalyzer's constructor and process(). It then compares
 * the tables, chromatograms, counts and summary strings with values worked out by hand from the
 * scan records. Ms2 and Full each build the record lines of one scan. Two tests set the static
 * MonitorMZ and MonitorMZTol before processing, so those settings carry over into any later run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RawMeat2;
using Xunit;

// RawFileAnalyzer.MonitorMZ and RawMeatForm.RAFs are static, and the view tests share one display.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The file analysis, through RawFileAnalyzer's constructor, process() and properties.
    /// </summary>
    public class AnalyzerTests
    {
        /// <summary>
        /// Writes the file and runs process() before returning, so the properties hold results; the
        /// constructor alone does not read the scans, as the failure test shows when bad content
        /// only fails in process().
        /// </summary>
        static RawFileAnalyzer Analyze(params string[] lines)
        {
            RawFileAnalyzer raf = new RawFileAnalyzer(RawFiles.Write("run.raw", lines));
            raf.process();
            return raf;
        }

        /// <summary>
        /// Builds one MS2 scan as a single string of newline-joined records, which the written file
        /// keeps as separate lines. The source current is rt + 1.5, so each row's Spray can be
        /// checked against its time. The peak argument may carry extra "\nPeak|" records to give
        /// the scan several peaks.
        /// </summary>
        static string Ms2(double rt, string precursor, int charge, double injection, string peak)
        {
            return string.Join("\n", "Scan|" + rt + "|ITMS + c NSI d Full ms2 " + precursor + "@cid35.00 [135.00-1010.00]",
                "Status|Source Voltage (kV)|1.8", "Status|Source Current (uA)|" + (rt + 1.5),
                "Trailer|Micro Scan Count|1", "Trailer|Charge State:|" + charge, "Trailer|Ion Injection Time (ms)|" + injection,
                "Peak|" + peak);
        }

        /// <summary>
        /// Builds one full scan with its filter, injection time and FT analyzer message, adding one
        /// Peak record per given string.
        /// </summary>
        static string Full(double rt, string filter, double injection, string message, params string[] peaks)
        {
            return string.Join("\n", new[] { "Scan|" + rt + "|" + filter,
                "Status|Source Voltage (kV)|1.8", "Status|Source Current (uA)|" + (rt + 1.5),
                "Trailer|Micro Scan Count|1", "Trailer|Ion Injection Time (ms)|" + injection, "Trailer|FT Analyzer Message|" + message }
                .Concat(peaks.Select(p => "Peak|" + p)));
        }

        const string FTMS = "FTMS + p NSI Full ms [400.00-1600.00]";

        [Fact]
        public void AnalyzesAnOrbitrapFile()
        {
            // 445.12 with a tolerance of 0.01 matches the first full scan's 445.12 peak; these
            // statics stay set after the test.
            RawFileAnalyzer.MonitorMZ = 445.12;
            RawFileAnalyzer.MonitorMZTol = 0.01;
            // Scans are numbered from 1 in file order: full scan 1, MS2 scans 2 and 3, then full
            // scan 4. The first full scan carries a lock-mass message and the second an empty one.
            List<string> lines = new List<string> { "Instrument|Orbitrap Velos", "Error|0.5|Vacuum low", "Error|0.7|Spray unstable",
                Full(1.0, FTMS, 20, "Lock Mass 445.1200", "445.12|5000|60000|10|20|1", "500.25|8000|60000|10|20|2", "600.5|2000"),
                Ms2(1.1, "500.25", 2, 100, "200.1|300\nPeak|300.2|900"),
                Ms2(1.2, "600.50", 12, 50, "250|100"),
                Full(1.3, FTMS, 100, "", "445.12|500", "500.25|4000") };
            // Adds MS2 scans 5 to 10 at 1.4 to 1.9 min, all charge 3 with a 10 ms injection, each
            // taking its precursor from full scan 4.
            for (int scan = 5; scan <= 10; scan++)
                lines.Add(Ms2(0.9 + scan / 10.0, "500.25", 3, 10, "200|50"));
            RawFileAnalyzer raf = new RawFileAnalyzer(RawFiles.Write("orbi.raw", lines.ToArray()));
            List<string> progress = new List<string>();
            raf.ProgressEvent += (sender, e) => progress.Add(e.Message);
            raf.process();

            // Ten scans yield a single progress message.
            Assert.Equal(new[] { "10/10" }, progress);
            Assert.Equal("orbi", raf.FileName);
            // MaxIntensity is the file's largest peak, 8000, and TStart and TStop are the first
            // and last scan times to two decimals.
            Assert.Equal(new object[] { 1, 10, 2, 8, 400.0, 1600.0, "1.00", "1.90", "8.0E+003" },
                new object[] { raf.FirstScan, raf.LastScan, raf.FullScans, raf.MS2Scans, raf.MZLow, raf.MZHigh, raf.TStart, raf.TStop, raf.MaxIntensity });
            // Charges 2 and 3 count one and six scans; charge 12 lands in the + bucket past 9.
            Assert.Equal("0[0], 1[0], 2[1], 3[6], 4[0], 5[0], 6[0], 7[0], 8[0], 9[0], +[1]", raf.Charges);
            // Two MS2 scans lie between full scans 1 and 4, so bucket 2 counts one gap; the
            // buckets run from 0 to 49, then +.
            Assert.StartsWith("0[0], 1[0], 2[1], 3[0], ", raf.FullScanSpacing);
            Assert.EndsWith("49[0], +[0]", raf.FullScanSpacing);
            // Half the full scans' base peaks (8000 and 4000) lie at or above the cut.
            Assert.Equal(8000.0 / 1001 * 500, raf.IntensityCutoff, 6);
            // Mean and population deviation of the two base peaks: (8000 + 4000) / 2 = 6000, and
            // each lies 2000 from it.
            Assert.Equal(6000, raf.AvgIntensity);
            Assert.Equal(2000, raf.SigmaIntensity, 6);
            Assert.Equal("{RT=0.5}Vacuum low{RT=0.7}Spray unstable", raf.Errors);

            // Scan, Time, TIC, Spray, Basepeak, FillTime, PrevTopN, Lock, MonitorMZ
            Assert.Equal(new object[] { 1, 1.0, 15000.0, 2.5, 8000.0, 20.0, 0, 1, 445.12 }, raf.FullScanTable.Rows[0].ItemArray);
            // Two MS2 scans preceded this full scan, hence PrevTopN 2. A 500-count peak sits at
            // 445.12, yet MonitorMZ is expected as -1.
            Assert.Equal(new object[] { 4, 1.3, 4500.0, 2.8, 4000.0, 100.0, 2, 0, -1.0 }, raf.FullScanTable.Rows[1].ItemArray);
            // Scan, Time, TIC, Spray, LogPrecursor, FillTime, Charge, Basepeak, MZ
            Assert.Equal(new object[] { 2, 1.1, 1200.0, 2.6, Math.Log10(8000), 100.0, 2, 900.0, 500.25 }, raf.MS2ScanTable.Rows[0].ItemArray);
            // Charge 12 is stored as 10, and precursor 600.50 matches scan 1's 600.5 peak of 2000.
            Assert.Equal(new object[] { 3, 1.2, 100.0, 2.7, Math.Log10(2000), 50.0, 10, 100.0, 600.5 }, raf.MS2ScanTable.Rows[1].ItemArray);
            // Row 7 is scan 10, whose last full scan is scan 4, where 500.25 has 4000.
            Assert.Equal(Math.Log10(4000), raf.MS2ScanTable.Rows[7]["LogPrecursor"]);

            Assert.Equal(new[] { 1.0, 8000, 1.3, 4000 }, raf.MS1Chromatogram.SelectMany(p => new[] { p.k, p.v }));
            Assert.Equal(new[] { 900.0, 100, 50, 50, 50, 50, 50, 50 }, raf.MS2Chromatogram.Select(p => p.v));
            Assert.Equal(new[] { 1.0, 0 }, raf.Locks.Select(p => p.v));
            // Source current is kept for every scan, full and MS2 alike, while PrecursorIntensity
            // has one entry per MS2 scan.
            Assert.Equal(10, raf.SourceCurrent.Count);
            Assert.Equal(new[] { 1.0, 2.5 }, new[] { raf.SourceCurrent[0].k, raf.SourceCurrent[0].v });
            Assert.Equal(8, raf.PrecursorIntensity.Count);
            Assert.Equal(new[] { 2.0 }, raf.TopNSpacingValues);

            // Each injection time counts for its own scan's analyzer: the FTMS full scans and the
            // ion-trap MS2 scans; the limits are 100.
            Assert.Equal("[20 <--> 100] 60.000 +/- 40.000", raf.MS1FTMSInjection);
            // MS2 injections of 100, 50 and six of 10: mean 210 / 8 = 26.25, population deviation
            // sqrt(7587.5 / 8) ≈ 30.797.
            Assert.Equal("[10 <--> 100] 26.250 +/- 30.797", raf.MSnITMSInjection);
            // Saturation counts injections at the limit: 100 occurs once among the full scans and
            // once among the MS2 scans.
            Assert.Equal(new[] { 1, 1 }, new[] { raf.MS1FTMSSaturation, raf.MSnITMSSaturation });
            // Bins are 5 wide up to the limit of 100: 10 falls in bin 2, 50 in bin 10, and 100
            // itself in the last bin.
            Assert.Equal(6, raf.MSnITMSHisto.Counts[2]);
            Assert.Equal(1, raf.MSnITMSHisto.Counts[10]);
            Assert.Equal(1, raf.MSnITMSHisto.Counts[Histogram.BINS - 1]);
            Assert.Equal(8, raf.MSnITMSHisto.Counts.Sum());
            // No ion-trap full scan and no FTMS MS2 scan exist, so those two report NONE.
            Assert.Equal("NONE", raf.MS1ITMSInjection);
            Assert.Equal("NONE", raf.MSnFTMSInjection);
        }

        [Fact]
        public void FailuresSayWhy()
        {
            string missing = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "missing.raw");
            // A missing path fails already in the constructor.
            Assert.Equal("Rawfile " + missing + " cannot be found.", Assert.Throws<Exception>(() => new RawFileAnalyzer(missing)).Message);

            // A non-numeric scan time makes reading fail in process(), not in the constructor.
            RawFileAnalyzer unreadable = new RawFileAnalyzer(RawFiles.Write("bad.raw", "Scan|not a time|ms"));
            Assert.StartsWith("Unable to open raw file ", Assert.Throws<Exception>(() => unreadable.process()).Message);

            // An instrument record with no scans fails the scan-number check.
            RawFileAnalyzer empty = new RawFileAnalyzer(RawFiles.Write("empty.raw", "Instrument|LTQ"));
            Assert.Equal("Rawfile first and last scan number is 0 - may be corrupt.", Assert.Throws<Exception>(() => empty.process()).Message);
        }

        [Fact]
        public void LtqReadsItsIonTimeLimitsFromTheTuneData()
        {
            // Forty-five tune settings, all 0 except setting 34 (10) and setting 38 (50). The
            // saturation counts below hold only if these become the ion-trap full-scan and MSn
            // limits.
            List<string> lines = new List<string> { "Instrument|LTQ" };
            for (int i = 0; i < 45; i++)
                lines.Add("Tune|0|Setting " + i + "|" + (i == 34 ? 10 : i == 38 ? 50 : 0));
            string itms = "ITMS + p NSI Full ms [400.00-2000.00]";
            lines.Add(Full(1.0, itms, 10, "", "500|100"));
            lines.Add(Ms2(1.1, "500.00", 2, 50, "300|10"));
            // Full-scan injections are 10 and 9.5 and the MS2 injection is 50, so one of each
            // reaches its limit.
            lines.Add(Full(1.2, itms, 9.5, "", "500|100"));

            RawFileAnalyzer raf = Analyze(lines.ToArray());
            Assert.Equal(new[] { 1, 1 }, new[] { raf.MS1ITMSSaturation, raf.MSnITMSSaturation });
            // The mean of 9.5 and 10 is 9.75, with a population deviation of 0.25.
            Assert.Equal("[9.5 <--> 10] 9.750 +/- 0.250", raf.MS1ITMSInjection);
            // Bins of 0.5 between 0 and the limit of 10: 9.5 in the last but the limit too.
            Assert.Equal(2, raf.MS1ITMSHisto.Counts[Histogram.BINS - 1]);
            Assert.Equal("NONE", raf.MS1FTMSInjection);
        }

        [Fact]
        public void ExactiveTakesSprayAndLockFromItsOwnPlaces()
        {
            // There is no Instrument record. Spray comes from the Spray Current status, and with
            // no FT analyzer message the lock flag follows the "lock" in the first filter.
            RawFileAnalyzer raf = Analyze(
                "Scan|1.0|FTMS + p ESI Full lock ms [150.00-2000.00]", "Status|Source Voltage (kV)|4", "Status|Spray Current (uA)|0.8", "Peak|500|100",
                "Scan|1.1|FTMS + p ESI Full ms [150.00-2000.00]", "Status|Source Voltage (kV)|4", "Status|Spray Current (uA)|0.9", "Peak|500|100",
                "Scan|1.2|FTMS + c ESI Full ms2 500.00@hcd35.00 [50.00-600.00]", "Trailer|Micro Scan Count|1", "Trailer|Charge State:|2", "Peak|200|10");

            Assert.Equal("Exactive", raf.Instrument);
            // The MS2 scan has no status records, so its Spray is 0.
            Assert.Equal(new[] { 0.8, 0.9, 0 }, raf.FullScanTable.Rows.Cast<System.Data.DataRow>().Select(r => (double)r["Spray"]).Concat(new[] { (double)raf.MS2ScanTable.Rows[0]["Spray"] }));
            Assert.Equal(new[] { 1.0, 0 }, raf.Locks.Select(p => p.v));
            // The Charge State trailer of 2 is present, yet Charge is expected null. LogPrecursor
            // 2 is log10 of scan 2's 100-count peak at 500.
            Assert.Equal(DBNull.Value, raf.MS2ScanTable.Rows[0]["Charge"]);
            Assert.Equal(2.0, raf.MS2ScanTable.Rows[0]["LogPrecursor"]);
        }

        [Fact]
        public void TsqPrecursorEndsAtTheMassRange()
        {
            // The mass range comes from the Q1MS filter. The MS2 precursor is followed by the
            // bracketed range rather than by @.
            RawFileAnalyzer raf = Analyze("Instrument|TSQ",
                "Scan|1.0|+ c ESI Q1MS [100.00-1000.00]", "Peak|445.12|100",
                "Scan|1.1|+ c ESI Full ms2 445.12 [100.00-500.00]", "Peak|200|10");
            Assert.Equal(new[] { 100.0, 1000 }, new[] { raf.MZLow, raf.MZHigh });
            Assert.Equal(445.12, raf.MS2ScanTable.Rows[0]["MZ"]);
        }

        [Fact]
        public void ErrorLogIsTruncatedPast100Entries()
        {
            // 101 errors at RT 0 to 100, then one scan so that process() passes the scan-number
            // check.
            string[] lines = Enumerable.Range(0, 101).Select(i => "Error|" + i + "|E" + i).Concat(new[] { "Scan|1.0|" + FTMS }).ToArray();
            RawFileAnalyzer raf = Analyze(lines);
            // Splitting on the RT prefix counts the entries kept.
            Assert.Equal(100, raf.Errors.Split(new[] { "{RT=" }, StringSplitOptions.RemoveEmptyEntries).Length);
            // The truncation note is appended to the last kept entry.
            Assert.Contains("{RT=99}E99!!! ERROR LIST TRUNCATED. More than 100 in the raw file.", raf.Errors);
            Assert.DoesNotContain("E100", raf.Errors);
        }

        [Fact]
        public void MonitorMZTakesAnIntensePeakWithinTheTolerance()
        {
            // Only 445.121 lies within 0.005 of 445.12; the more intense 445.1 lies 0.02 away.
            string[] lines = { "Scan|1.0|" + FTMS, "Peak|445.1|5000", "Peak|445.121|2000", "Peak|445.13|900" };
            RawFileAnalyzer.MonitorMZ = 445.12;
            RawFileAnalyzer.MonitorMZTol = 0.005;
            Assert.Equal(445.121, Analyze(lines).FullScanTable.Rows[0]["MonitorMZ"]);
            // No peak lies within 0.0001, so -1 is stored.
            RawFileAnalyzer.MonitorMZTol = 0.0001;
            Assert.Equal(-1.0, Analyze(lines).FullScanTable.Rows[0]["MonitorMZ"]);
        }

        [Fact]
        public void NoInjectionTimesGiveNoStatistics()
        {
            // The full scan has no trailer records, hence no injection time.
            RawFileAnalyzer raf = Analyze("Instrument|Orbitrap Velos", "Scan|1.0|" + FTMS, "Peak|500|100");
            Assert.Equal("NONE", raf.MS1FTMSInjection);
            Assert.Equal(0, raf.MS1FTMSSaturation);
            Assert.Equal(new int[Histogram.BINS], raf.MS1FTMSHisto.Counts);
            Assert.Equal(DBNull.Value, raf.FullScanTable.Rows[0]["FillTime"]);
        }
    }
}
