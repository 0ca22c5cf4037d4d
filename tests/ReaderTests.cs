/*
 * Drives the two reader wrappers through the same calls on the small file from
 * RawFiles.Orbitrap(). Each theory gets a wrapper type name, creates that type by reflection and
 * calls it through dynamic, so both types meet the same expectations. Opened() must succeed before
 * the other calls, and Close() ends file access. Tests whose output lists hold the wrapper's
 * nested struct types go through RunWithListsOf, which closes a generic test method over that
 * wrapper's structs. Column then reads one field from each struct.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using MSFileReaderLib;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each job of the reader layer, through both wrappers (XDKDotNet.XRawDotNet and
    /// XDKDotNet.OT.XRawDotNet) on a stand-in file.
    /// </summary>
    public class ReaderTests
    {
        /// <summary>
        /// Theory data: full type names looked up in the wrappers' assembly.
        /// </summary>
        public static IEnumerable<object[]> Wrappers()
        {
            yield return new object[] { "XDKDotNet.XRawDotNet" };
            yield return new object[] { "XDKDotNet.OT.XRawDotNet" };
        }

        static dynamic Create(string wrapper)
        {
            // Finds the type by full name in the assembly that holds XDKDotNet.XRawDotNet; dynamic
            // lets later calls bind to whichever type was created.
            return Activator.CreateInstance(typeof(XDKDotNet.XRawDotNet).Assembly.GetType(wrapper));
        }

        static dynamic Opened(string wrapper)
        {
            dynamic w = Create(wrapper);
            // Open and SetCurrentController return 1 on success, and controller (0, 1) is the
            // file's only one.
            Assert.Equal(1, (int)w.Open(RawFiles.Orbitrap()));
            Assert.Equal(1, (int)w.SetCurrentController(0, 1));
            return w;
        }

        /// <summary>
        /// Runs the generic test method on an opened wrapper, its type arguments being the
        /// wrapper's own nested structs (strMassList, strChroList, ...) that its lists hold.
        /// </summary>
        static void RunWithListsOf(string method, string wrapper, params string[] structs)
        {
            dynamic w = Opened(wrapper);
            // Looks up the nested struct types by name on the wrapper's runtime type, so each
            // wrapper supplies its own.
            Type[] types = structs.Select(((object)w).GetType().GetNestedType).ToArray();
            try
            {
                // The struct types are known only at run time, so the private static test method
                // is closed over them by reflection.
                typeof(ReaderTests).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(types).Invoke(null, new object[] { w });
            }
            catch (TargetInvocationException e)
            {
                // Reflection wraps assertion failures in TargetInvocationException; rethrowing the
                // inner exception this way reports the original failure with its stack trace.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        static double[] Column<T>(List<T> list, string field)
        {
            // Reads a public field by name from each element; the unboxing cast requires that
            // field to be a double.
            return list.Select(e => (double)typeof(T).GetField(field).GetValue(e)).ToArray();
        }

        [Theory, MemberData(nameof(Wrappers))]
        public void OpenAndClose(string wrapper)
        {
            dynamic w = Create(wrapper);
            // A missing file returns -1 and leaves exception text for GetException.
            Assert.Equal(-1, (int)w.Open(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "no-such-file.raw")));
            Assert.Contains("FileNotFoundException", (string)w.GetException());

            w = Opened(wrapper);
            Assert.True((bool)w.b_FlagFileIsOpen);
            // The file has no second controller: the reader's answer comes back.
            Assert.Equal(MSFileReader_XRawfile.ERROR_NOT_FOUND, (int)w.SetCurrentController(1, 1));
            double rt = 0;
            // The file has three scans, so scan 4 is not found.
            Assert.Equal(MSFileReader_XRawfile.ERROR_NOT_FOUND, (int)w.RTFromScanNum(4, ref rt));
            Assert.Equal(1, (int)w.Close());
            Assert.False((bool)w.b_FlagFileIsOpen);
            int n = 0;
            // After Close, calls report ERROR_NO_FILE instead of ERROR_NOT_FOUND.
            Assert.Equal(MSFileReader_XRawfile.ERROR_NO_FILE, (int)w.GetNumSpectra(ref n));
        }

        [Theory, MemberData(nameof(Wrappers))]
        public void FileInformation(string wrapper)
        {
            dynamic w = Opened(wrapper);
            string name = null, hw = null, sw = null, date = null, method = null;
            int id = 0, n = 0, first = 0, last = 0, maxint = 0;
            double res = 0, start = 0, end = 0, low = 0, high = 0;
            w.GetInstName(ref name);
            w.GetInstHardwareVersion(ref hw);
            w.GetInstSoftwareVersion(ref sw);
            w.GetAcquisitionDate(ref date);
            // Index 1 returns the second Method record, so indices start at 0.
            w.GetInstMethod(1, ref method);
            w.GetInstrumentID(ref id);
            w.GetMassResolution(ref res);
            Assert.Equal(new object[] { "LTQ Orbitrap XL", "2.5.5", "2.5.0 SP2", "12/14/2026 10:00:00", "second method", 3, 0.5 },
                new object[] { name, hw, sw, date, method, id, res });

            Assert.Equal(1, (int)w.GetNumberSpectra(ref n));
            w.GetFirstSpectrumNumber(ref first);
            w.GetLastSpectrumNumber(ref last);
            w.GetStartTime(ref start);
            w.GetEndTime(ref end);
            w.GetLowMass(ref low);
            w.GetHighMass(ref high);
            w.GetMaxIntensity(ref maxint);
            // Three spectra, numbered 1 to 3 over 1.0 to 3.0 min. The low mass 135 comes from the
            // MS2 scan's first range, the high mass 1600 from the full scans, and 8000 is the
            // largest peak.
            Assert.Equal(new double[] { 3, 1, 3, 1.0, 3.0, 135, 1600, 8000 }, new double[] { n, first, last, start, end, low, high, maxint });
        }

        [Theory, MemberData(nameof(Wrappers))]
        public void ScanIndex(string wrapper)
        {
            dynamic w = Opened(wrapper);
            double rt = 0;
            int scan = 0;
            string filter = null, byrt = null, scanevent = null;
            w.RTFromScanNum(2, ref rt);
            // 2.2 min maps to scan 2, whose time is 2.0.
            w.ScanNumFromRT(2.2, ref scan);
            w.GetFilterForScanNum(1, ref filter);
            // 2.9 min gives scan 3's filter, which has the same text as scan 1's.
            w.GetFilterForScanRT(2.9, ref byrt);
            w.GetScanEventFromScanNumber(2, ref scanevent);
            Assert.Equal(2.0, rt);
            Assert.Equal(2, scan);
            Assert.Equal("FTMS + p NSI Full ms [400.00-1600.00]", filter);
            Assert.Equal(filter, byrt);
            Assert.StartsWith("ITMS + c NSI d Full ms2 500.25@cid35.00", scanevent);

            List<string> filters = new List<string>();
            int nfilters = 0;
            w.GetFilters2(ref filters, ref nfilters);
            // Scans 1 and 3 share a filter, so two are distinct; the list puts a "None" entry in
            // front of them.
            Assert.Equal(2, nfilters);
            Assert.Equal(new[] { "None", filter, scanevent }, filters);

            int packets = 0, channels = 0;
            double start = 0, low = 0, high = 0, tic = 0, bpmass = 0, bpint = 0, freq = 0;
            bool uniform = false;
            Assert.Equal(1, (int)w.GetScanHeaderInfoForScanNum(1, ref packets, ref start, ref low, ref high, ref tic, ref bpmass, ref bpint, ref channels, ref uniform, ref freq));
            // Packets 3 matches scan 1's peak count. TIC 15000 = 5000 + 8000 + 2000, and the base
            // peak is 500.25 at 8000.
            Assert.Equal(new double[] { 3, 1.0, 400, 1600, 15000, 500.25, 8000 }, new double[] { packets, start, low, high, tic, bpmass, bpint });
        }

        [Theory, MemberData(nameof(Wrappers))]
        public void Spectra(string wrapper)
        {
            RunWithListsOf(nameof(SpectraOf), wrapper, "strMassList", "strMassRannge");
        }

        static void SpectraOf<TMass, TRange>(dynamic w)
        {
            double width = 0;
            int n = 0;

            // 30% of the base peak (8000) keeps 5000 and 8000; a limit of one keeps the largest.
            List<TMass> list = new List<TMass>();
            w.GetMassListFromScanNum2(1, null, 2, 30, 0, false, ref width, ref list, ref n);
            Assert.Equal(new[] { 445.12, 500.25 }, Column(list, "dMass"));
            list = new List<TMass>();
            // An empty filter and no cutoff, with a limit of 1, keep the 8000 peak alone.
            w.GetMassListFromScanNum2(1, "", 0, 0, 1, false, ref width, ref list, ref n);
            Assert.Equal(new[] { 8000.0 }, Column(list, "dInt"));
            list = new List<TMass>();
            // Scan 1 does not match the ms2 filter, so ERROR_NOT_FOUND comes back.
            Assert.Equal(MSFileReader_XRawfile.ERROR_NOT_FOUND, (int)w.GetMassListFromScanNum2(1, "ms2", 0, 0, 0, false, ref width, ref list, ref n));

            // The FTMS scan nearest 2.4 min is scan 3.
            list = new List<TMass>();
            w.GetMassListFromRT(2.4, "ftms", 0, 0, 0, false, ref width, ref list, ref n);
            Assert.Equal(new[] { 445.12, 500.25, 700 }, Column(list, "dMass"));

            // Scans 1 and 3 averaged, scan 3 subtracted as background; 700 falls to 0 or below.
            int first = 1, last = 3, b1 = 3, b1last = 3, b2 = 0, b2last = 0;
            list = new List<TMass>();
            Assert.Equal(1, (int)w.GetAverageMassList(ref first, ref last, ref b1, ref b1last, ref b2, ref b2last, "FTMS", 0, 0, 0, false, ref width, ref list, ref n));
            // Per mass: 445.12 gives (5000 + 3000) / 2 - 3000 = 1000, 500.25 gives (8000 + 4000) /
            // 2 - 4000 = 2000, 600.5 gives 2000 / 2 - 0 = 1000, and 700 gives 1000 / 2 - 1000 =
            // -500, which is dropped.
            Assert.Equal(new[] { 445.12, 500.25, 600.5 }, Column(list, "dMass"));
            Assert.Equal(new[] { 1000.0, 2000, 1000 }, Column(list, "dInt"));

            int scan = 2, nsegments = 0;
            List<byte> flags = new List<byte>();
            List<int> segments = new List<int>();
            list = new List<TMass>();
            List<TRange> ranges = new List<TRange>();
            // Scan 2 has two mass ranges: 200.1 and 300.2 lie in 135-510 and 700.3 lies in
            // 600-1010, giving segment sizes 2 and 1.
            Assert.Equal(1, (int)w.GetSegmentedScanFromSegmentData(ref scan, "", 0, 0, 0, false, ref width, ref list, ref flags, ref n, ref segments, ref nsegments, ref ranges));
            Assert.Equal(3, n);
            Assert.Equal(new[] { 2, 1 }, segments);
            Assert.Equal(new[] { 135.0, 600 }, Column(ranges, "dLowMass"));
            Assert.Equal(new[] { 510.0, 1010 }, Column(ranges, "dHighMass"));
            // A scan the file lacks returns no mass list and no segments.
            scan = 4;
            Assert.Equal(-1, (int)w.GetSegmentedScanFromSegmentData(ref scan, "", 0, 0, 0, false, ref width, ref list, ref flags, ref n, ref segments, ref nsegments, ref ranges));

            List<double> mass = new List<double>(), inty = new List<double>(), resolution = new List<double>(), baseline = new List<double>(), noise = new List<double>(), charge = new List<double>();
            List<byte> f1 = new List<byte>(), f2 = new List<byte>(), f3 = new List<byte>(), f4 = new List<byte>(), f5 = new List<byte>(), f6 = new List<byte>();
            // Scan 1's three peaks, with the extra fields of its first peak: resolution 60000,
            // baseline 10, noise 20, charge 1; the flag lists hold one 0 per peak.
            Assert.Equal(1, (int)w.GetLabelData2(1, ref n, ref mass, ref inty, ref resolution, ref baseline, ref noise, ref charge, ref f1, ref f2, ref f3, ref f4, ref f5, ref f6));
            Assert.Equal(new[] { 445.12, 500.25, 600.5 }, mass);
            Assert.Equal(new double[] { 60000, 10, 20, 1 }, new[] { resolution[0], baseline[0], noise[0], charge[0] });
            Assert.Equal(new byte[] { 0, 0, 0 }, f1);
            // A scan the file lacks has no label data.
            Assert.Equal(-1, (int)w.GetLabelData2(4, ref n, ref mass, ref inty, ref resolution, ref baseline, ref noise, ref charge, ref f1, ref f2, ref f3, ref f4, ref f5, ref f6));
            // GetLabelData is checked on the first wrapper type alone.
            if (((object)w).GetType() == typeof(XDKDotNet.XRawDotNet))
                Assert.Equal(-1, (int)w.GetLabelData(4, ref n, ref mass, ref inty, ref resolution, ref baseline, ref noise, ref charge, ref f1, ref f2, ref f3, ref f4, ref f5, ref f6));
        }

        [Theory, MemberData(nameof(Wrappers))]
        public void Chromatogram(string wrapper)
        {
            RunWithListsOf(nameof(ChromatogramOf), wrapper, "strChroList");
        }

        static void ChromatogramOf<T>(dynamic w)
        {
            double start = 0, end = 0;
            int n = 0;
            List<T> chro = new List<T>();
            // Type 1 sums every peak per scan: 15000, then 300 + 900 + 600 = 1800, then 3000 +
            // 4000 + 1000 = 8000.
            Assert.Equal(1, (int)w.GetChroData(1, 0, 0, "", "", "", 0.0, ref start, ref end, 0, 0, ref chro, ref n));
            Assert.Equal(new[] { 15000.0, 1800, 8000 }, Column(chro, "dInt"));

            chro = new List<T>();
            // Type 0 with the range 440-510 sums only peaks inside it: 5000 + 8000, none in scan
            // 2, then 3000 + 4000.
            w.GetChroData(0, 0, 0, "", "440-510", "", 0.0, ref start, ref end, 0, 0, ref chro, ref n);
            Assert.Equal(new[] { 13000.0, 0, 7000 }, Column(chro, "dInt"));

            // Base peak of the FTMS scans from 2 min on: scan 3 alone, its RT written back.
            start = 2;
            end = 0;
            chro = new List<T>();
            w.GetChroData(2, 0, 0, "FTMS", "", "", 0.0, ref start, ref end, 0, 0, ref chro, ref n);
            Assert.Equal(new[] { 4000.0 }, Column(chro, "dInt"));
            Assert.Equal(new[] { 3.0, 3.0 }, new[] { start, end });
        }

        [Theory, MemberData(nameof(Wrappers))]
        public void Logs(string wrapper)
        {
            dynamic w = Opened(wrapper);
            double rt = 0;
            int n = 0;
            object labels = null, values = null;
            // Scan 1's status records come back as labels and string values in file order, along
            // with the scan's time.
            w.GetStatusLogForScanNum(1, ref rt, ref labels, ref values, ref n);
            Assert.Equal(new[] { "Source Voltage (kV)", "Source Current (uA)" }, labels);
            Assert.Equal("2.5", ((string[])values)[1]);
            Assert.Equal(1.0, rt);

            // Scan 2's only trailer record; the List-based variant below returns scan 1's
            // injection time the same way.
            w.GetTrailerExtraForScanNum(2, ref labels, ref values, ref n);
            Assert.Equal(new[] { "Charge State:" }, labels);
            Assert.Equal(new[] { "2" }, values);
            List<string> tlabels = new List<string>(), tvalues = new List<string>();
            w.GetTrailerExtraForScanNum2(1, ref tlabels, ref tvalues, ref n);
            Assert.Equal(new[] { "Ion Injection Time (ms)" }, tlabels);
            Assert.Equal(new[] { "12.5" }, tvalues);

            int ntune = 0, nerr = 0;
            w.GetNumTuneData(ref ntune);
            // There are two tune blocks, 0 and 1, and block 1 holds its single setting, 280.
            w.GetTuneData(1, ref labels, ref values, ref n);
            Assert.Equal(2, ntune);
            Assert.Equal(new[] { "280" }, values);

            string msg = null, text = null;
            w.GetNumErrorLog(ref nerr);
            // Item 0 returns the 1.5 min time and the message separately.
            w.GetErrorLogItem(0, ref rt, ref msg);
            Assert.Equal(1, nerr);
            Assert.Equal("{RT=1.5}Vacuum low", "{RT=" + rt + "}" + msg);
            w.GetSeqRowUserText(0, ref text);
            Assert.Equal("row zero", text);
        }
    }
}
