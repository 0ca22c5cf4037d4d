// STAND-IN for the vendor's raw-file reader component (the COM class MSFileReader_XRawfile),
// a Windows COM server that can't be had here. It implements IXRawfile4 by reading a plain-text
// stand-in of a raw file, whose format README.md describes; it does not read the vendor's binary
// files. The format holds one controller, the first mass spectrometer (type 0, number 1). Inputs it
// does not use: the centroid flag and peak width (the format holds centroids), and the
// chromatogram operator, second trace, second mass ranges, delay and smoothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace MSFileReaderLib
{
    public class MSFileReader_XRawfile : IXRawfile4
    {
        /// <summary>
        /// Error codes that GetErrorCode reports: no file is open, or the call names a scan, item
        /// or segment that the file lacks.
        /// </summary>
        public const int ERROR_NO_FILE = -2;
        public const int ERROR_NOT_FOUND = -3;

        class Scan
        {
            public double RT;
            public string Filter;
            public List<string[]> Status = new List<string[]>();
            public List<string[]> Trailer = new List<string[]>();
            // mass, intensity, resolution, baseline, noise, charge
            public List<double[]> Peaks = new List<double[]>();
        }

        class RawData
        {
            public Dictionary<string, string> Text = new Dictionary<string, string>();
            public int InstrumentID;
            public double MassResolution;
            public List<string> Methods = new List<string>();
            public List<string> UserTexts = new List<string>();
            public List<List<string[]>> Tune = new List<List<string[]>>();
            public List<KeyValuePair<double, string>> Errors = new List<KeyValuePair<double, string>>();
            public List<Scan> Scans = new List<Scan>();
        }

        RawData m_raw = null;
        int m_error = ERROR_NO_FILE;

        static double Num(string s)
        {
            return double.Parse(s, CultureInfo.InvariantCulture);
        }

        public void Open(string szFileName)
        {
            m_raw = null;
            m_error = ERROR_NO_FILE;
            RawData raw = new RawData();
            Scan scan = null;
            string[] lines = File.ReadAllLines(szFileName);
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Trim().Length == 0 || lines[i].StartsWith("#"))
                    continue;
                string[] f = lines[i].Split('\t');
                try
                {
                    switch (f[0])
                    {
                        case "Instrument":
                        case "HardwareVersion":
                        case "SoftwareVersion":
                        case "AcquisitionDate":
                            raw.Text[f[0]] = f[1];
                            break;
                        case "InstrumentID":
                            raw.InstrumentID = int.Parse(f[1], CultureInfo.InvariantCulture);
                            break;
                        case "MassResolution":
                            raw.MassResolution = Num(f[1]);
                            break;
                        case "Method":
                            raw.Methods.Add(f[1]);
                            break;
                        case "UserText":
                            raw.UserTexts.Add(f[1]);
                            break;
                        case "Tune":
                            int segment = int.Parse(f[1], CultureInfo.InvariantCulture);
                            while (raw.Tune.Count <= segment)
                                raw.Tune.Add(new List<string[]>());
                            raw.Tune[segment].Add(new string[] { f[2], f[3] });
                            break;
                        case "Error":
                            raw.Errors.Add(new KeyValuePair<double, string>(Num(f[1]), f[2]));
                            break;
                        case "Scan":
                            scan = new Scan { RT = Num(f[1]), Filter = f[2] };
                            raw.Scans.Add(scan);
                            break;
                        case "Status":
                            scan.Status.Add(new string[] { f[1], f[2] });
                            break;
                        case "Trailer":
                            scan.Trailer.Add(new string[] { f[1], f[2] });
                            break;
                        case "Peak":
                            if (f.Length < 3)
                                throw new FormatException("a peak needs a mass and an intensity");
                            double[] peak = new double[6];
                            for (int k = 1; k < f.Length; k++)
                                peak[k - 1] = Num(f[k]);
                            scan.Peaks.Add(peak);
                            break;
                        default:
                            throw new FormatException("unknown record " + f[0]);
                    }
                }
                catch (Exception e)
                {
                    throw new FormatException(szFileName + " line " + (i + 1) + ": " + e.Message, e);
                }
            }
            m_raw = raw;
            m_error = 0;
        }

        public void Close()
        {
            m_raw = null;
            m_error = 0;
        }

        public void IsError(ref int pbIsError)
        {
            pbIsError = (m_error != 0) ? 1 : 0;
        }

        public void GetErrorCode(ref int pnErrorCode)
        {
            pnErrorCode = m_error;
        }

        /// <summary>
        /// True when a file is open (clearing the error); otherwise sets the error.
        /// </summary>
        bool Ok()
        {
            m_error = (m_raw == null) ? ERROR_NO_FILE : 0;
            return m_raw != null;
        }

        /// <summary>
        /// True when a file is open and index lies in 0..count-1; otherwise sets the error.
        /// </summary>
        bool Has(Func<RawData, int> count, int index)
        {
            if (!Ok())
                return false;
            if (index >= 0 && index < count(m_raw))
                return true;
            m_error = ERROR_NOT_FOUND;
            return false;
        }

        /// <summary>
        /// Scan n (from 1), or null with the error set when it is missing or its filter does not
        /// contain the given filter.
        /// </summary>
        Scan ScanAt(int n, string filter = null)
        {
            if (!Has(r => r.Scans.Count, n - 1))
                return null;
            Scan s = m_raw.Scans[n - 1];
            if (Matches(s, filter))
                return s;
            m_error = ERROR_NOT_FOUND;
            return null;
        }

        static bool Matches(Scan s, string filter)
        {
            return string.IsNullOrEmpty(filter) || s.Filter.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// The scan nearest rt among those matching the filter, or null with the error set.
        /// </summary>
        Scan Nearest(double rt, string filter = null)
        {
            if (!Ok())
                return null;
            Scan best = null;
            foreach (Scan s in m_raw.Scans)
                if (Matches(s, filter) && (best == null || Math.Abs(s.RT - rt) < Math.Abs(best.RT - rt)))
                    best = s;
            if (best == null)
                m_error = ERROR_NOT_FOUND;
            return best;
        }

        /// <summary>
        /// Parses "lo-hi" ranges separated by commas.
        /// </summary>
        static List<double[]> Ranges(string text)
        {
            List<double[]> ranges = new List<double[]>();
            foreach (string r in text.Split(','))
            {
                string[] lohi = r.Trim().Split('-');
                ranges.Add(new double[] { Num(lohi[0]), Num(lohi[1]) });
            }
            return ranges;
        }

        /// <summary>
        /// The "[lo-hi]" ranges of the scan's filter, else one range over its peaks.
        /// </summary>
        static List<double[]> Ranges(Scan s)
        {
            Match m = Regex.Match(s.Filter, @"\[([\d.,\s-]+)\]");
            if (m.Success)
                return Ranges(m.Groups[1].Value);
            if (s.Peaks.Count == 0)
                return new List<double[]> { new double[] { 0, 0 } };
            return new List<double[]> { new double[] { s.Peaks.Min(p => p[0]), s.Peaks.Max(p => p[0]) } };
        }

        static double SumInside(Scan s, List<double[]> ranges)
        {
            return s.Peaks.Where(p => ranges.Any(r => p[0] >= r[0] && p[0] <= r[1])).Sum(p => p[1]);
        }

        static double[] BasePeak(Scan s)
        {
            double[] best = null;
            foreach (double[] p in s.Peaks)
                if (best == null || p[1] > best[1])
                    best = p;
            return best ?? new double[6];
        }

        /// <summary>
        /// Applies the intensity cutoff (0 none, 1 absolute, 2 percent of the base peak) and the
        /// peak limit, and returns mass and intensity as a [2, n] array in mass order.
        /// </summary>
        static double[,] MassList(IEnumerable<double[]> peaks, int cutoffType, int cutoffValue, int maxPeaks)
        {
            List<double[]> kept = peaks.OrderBy(p => p[0]).ToList();
            double basepeak = kept.Count > 0 ? kept.Max(p => p[1]) : 0;
            if (cutoffType == 1)
                kept = kept.Where(p => p[1] >= cutoffValue).ToList();
            if (cutoffType == 2)
                kept = kept.Where(p => p[1] >= basepeak * cutoffValue / 100.0).ToList();
            if (maxPeaks > 0 && kept.Count > maxPeaks)
                kept = kept.OrderByDescending(p => p[1]).Take(maxPeaks).OrderBy(p => p[0]).ToList();
            double[,] list = new double[2, kept.Count];
            for (int i = 0; i < kept.Count; i++)
            {
                list[0, i] = kept[i][0];
                list[1, i] = kept[i][1];
            }
            return list;
        }

        static void Output(double[,] list, ref object pvarMassList, ref object pvarPeakFlags, ref int pnArraySize)
        {
            pvarMassList = list;
            pvarPeakFlags = null;
            pnArraySize = list.GetLength(1);
        }

        /// <summary>
        /// Mass and summed intensity (equal to 4 decimals) of the matching scans first..last,
        /// divided by the number of those scans; null with the error set when the range is not in
        /// the file.
        /// </summary>
        Dictionary<double, double> Average(int first, int last, string filter)
        {
            if (!Has(r => r.Scans.Count, first - 1) || !Has(r => r.Scans.Count, last - 1) || first > last)
            {
                if (m_error == 0)
                    m_error = ERROR_NOT_FOUND;
                return null;
            }
            List<Scan> scans = m_raw.Scans.GetRange(first - 1, last - first + 1).Where(s => Matches(s, filter)).ToList();
            Dictionary<double, double> pooled = new Dictionary<double, double>();
            foreach (Scan s in scans)
                foreach (double[] p in s.Peaks)
                {
                    double mass = Math.Round(p[0], 4);
                    double sum;
                    pooled.TryGetValue(mass, out sum);
                    pooled[mass] = sum + p[1] / scans.Count;
                }
            return pooled;
        }

        public void GetSeqRowUserText(int nIndex, ref string pbstrUserText)
        {
            if (Has(r => r.UserTexts.Count, nIndex))
                pbstrUserText = m_raw.UserTexts[nIndex];
        }

        public void SetCurrentController(int nControllerType, int nControllerNumber)
        {
            if (Ok() && (nControllerType != 0 || nControllerNumber != 1))
                m_error = ERROR_NOT_FOUND;
        }

        public void GetNumSpectra(ref int pnNumberOfSpectra)
        {
            if (Ok())
                pnNumberOfSpectra = m_raw.Scans.Count;
        }

        public void GetNumErrorLog(ref int pnNumberOfErrorLogEntries)
        {
            if (Ok())
                pnNumberOfErrorLogEntries = m_raw.Errors.Count;
        }

        public void GetNumTuneData(ref int pnNumTuneData)
        {
            if (Ok())
                pnNumTuneData = m_raw.Tune.Count;
        }

        public void GetMassResolution(ref double pdMassResolution)
        {
            if (Ok())
                pdMassResolution = m_raw.MassResolution;
        }

        public void GetLowMass(ref double pdLowMass)
        {
            if (Has(r => r.Scans.Count, 0))
                pdLowMass = m_raw.Scans.Min(s => Ranges(s).Min(r => r[0]));
        }

        public void GetHighMass(ref double pdHighMass)
        {
            if (Has(r => r.Scans.Count, 0))
                pdHighMass = m_raw.Scans.Max(s => Ranges(s).Max(r => r[1]));
        }

        public void GetStartTime(ref double pdStartTime)
        {
            if (Has(r => r.Scans.Count, 0))
                pdStartTime = m_raw.Scans[0].RT;
        }

        public void GetEndTime(ref double pdEndTime)
        {
            if (Has(r => r.Scans.Count, 0))
                pdEndTime = m_raw.Scans[m_raw.Scans.Count - 1].RT;
        }

        public void GetMaxIntensity(ref int pnMaxIntensity)
        {
            if (Ok())
                pnMaxIntensity = (int)m_raw.Scans.SelectMany(s => s.Peaks).Select(p => p[1]).DefaultIfEmpty(0).Max();
        }

        public void GetFirstSpectrumNumber(ref int pnFirstSpectrum)
        {
            if (Ok())
                pnFirstSpectrum = m_raw.Scans.Count > 0 ? 1 : 0;
        }

        public void GetLastSpectrumNumber(ref int pnLastSpectrum)
        {
            if (Ok())
                pnLastSpectrum = m_raw.Scans.Count;
        }

        public void GetInstrumentID(ref int pnInstrumentID)
        {
            if (Ok())
                pnInstrumentID = m_raw.InstrumentID;
        }

        void GetText(string key, ref string value)
        {
            if (Ok())
                value = m_raw.Text.ContainsKey(key) ? m_raw.Text[key] : "";
        }

        public void GetAcquisitionDate(ref string pbstrAcquisitionDate)
        {
            GetText("AcquisitionDate", ref pbstrAcquisitionDate);
        }

        public void GetInstName(ref string pbstrInstName)
        {
            GetText("Instrument", ref pbstrInstName);
        }

        public void GetInstSoftwareVersion(ref string pbstrInstSoftwareVersion)
        {
            GetText("SoftwareVersion", ref pbstrInstSoftwareVersion);
        }

        public void GetInstHardwareVersion(ref string pbstrInstHardwareVersion)
        {
            GetText("HardwareVersion", ref pbstrInstHardwareVersion);
        }

        public void GetFilters(ref object pvarFilterArray, ref int pnArraySize)
        {
            if (!Ok())
                return;
            string[] filters = m_raw.Scans.Select(s => s.Filter).Distinct().ToArray();
            pvarFilterArray = filters;
            pnArraySize = filters.Length;
        }

        public void ScanNumFromRT(double dRT, ref int pnScanNumber)
        {
            Scan s = Nearest(dRT);
            if (s != null)
                pnScanNumber = m_raw.Scans.IndexOf(s) + 1;
        }

        public void RTFromScanNum(int nScanNumber, ref double pdRT)
        {
            Scan s = ScanAt(nScanNumber);
            if (s != null)
                pdRT = s.RT;
        }

        public void GetFilterForScanNum(int nScanNumber, ref string pbstrFilter)
        {
            Scan s = ScanAt(nScanNumber);
            if (s != null)
                pbstrFilter = s.Filter;
        }

        public void GetFilterForScanRT(double dRT, ref string pbstrFilter)
        {
            Scan s = Nearest(dRT);
            if (s != null)
                pbstrFilter = s.Filter;
        }

        public void GetScanEventForScanNum(int nScanNumber, ref string pbstrScanEvent)
        {
            GetFilterForScanNum(nScanNumber, ref pbstrScanEvent);
        }

        public void GetMassListFromScanNum(ref int pnScanNumber, string bstrFilter, int nIntensityCutoffType, int nIntensityCutoffValue, int nMaxNumberOfPeaks, int bCentroidResult, ref double pdCentroidPeakWidth, ref object pvarMassList, ref object pvarPeakFlags, ref int pnArraySize)
        {
            Scan s = ScanAt(pnScanNumber, bstrFilter);
            if (s != null)
                Output(MassList(s.Peaks, nIntensityCutoffType, nIntensityCutoffValue, nMaxNumberOfPeaks), ref pvarMassList, ref pvarPeakFlags, ref pnArraySize);
        }

        public void GetMassListFromRT(ref double pdRT, string bstrFilter, int nIntensityCutoffType, int nIntensityCutoffValue, int nMaxNumberOfPeaks, int bCentroidResult, ref double pdCentroidPeakWidth, ref object pvarMassList, ref object pvarPeakFlags, ref int pnArraySize)
        {
            Scan s = Nearest(pdRT, bstrFilter);
            if (s == null)
                return;
            pdRT = s.RT;
            Output(MassList(s.Peaks, nIntensityCutoffType, nIntensityCutoffValue, nMaxNumberOfPeaks), ref pvarMassList, ref pvarPeakFlags, ref pnArraySize);
        }

        public void GetAverageMassList(ref int pnFirstAvgScanNumber, ref int pnLastAvgScanNumber, ref int pnFirstBkg1ScanNumber, ref int pnLastBkg1ScanNumber, ref int pnFirstBkg2ScanNumber, ref int pnLastBkg2ScanNumber, string bstrFilter, int nIntensityCutoffType, int nIntensityCutoffValue, int nMaxNumberOfPeaks, int bCentroidResult, ref double pdCentroidPeakWidth, ref object pvarMassList, ref object pvarPeakFlags, ref int pnArraySize)
        {
            Dictionary<double, double> pooled = Average(pnFirstAvgScanNumber, pnLastAvgScanNumber, bstrFilter);
            if (pooled == null)
                return;
            foreach (int[] bkg in new int[][] { new int[] { pnFirstBkg1ScanNumber, pnLastBkg1ScanNumber }, new int[] { pnFirstBkg2ScanNumber, pnLastBkg2ScanNumber } })
            {
                if (bkg[0] <= 0)
                    continue;
                Dictionary<double, double> background = Average(bkg[0], bkg[1], bstrFilter);
                if (background == null)
                    return;
                foreach (KeyValuePair<double, double> b in background)
                    if (pooled.ContainsKey(b.Key))
                        pooled[b.Key] -= b.Value;
            }
            IEnumerable<double[]> peaks = pooled.Where(p => p.Value > 0).Select(p => new double[] { p.Key, p.Value });
            Output(MassList(peaks, nIntensityCutoffType, nIntensityCutoffValue, nMaxNumberOfPeaks), ref pvarMassList, ref pvarPeakFlags, ref pnArraySize);
        }

        public void GetSegmentedMassListFromScanNum(ref int pnScanNumber, string bstrFilter, int nIntensityCutoffType, int nIntensityCutoffValue, int nMaxNumberOfPeaks, int bCentroidResult, ref double pdCentroidPeakWidth, ref object pvarMassList, ref object pvarPeakFlags, ref int pnArraySize, ref object pvarSegments, ref int pnNumSegments, ref object pvarLowHighMassRange)
        {
            Scan s = ScanAt(pnScanNumber, bstrFilter);
            if (s == null)
                return;
            double[,] list = MassList(s.Peaks, nIntensityCutoffType, nIntensityCutoffValue, nMaxNumberOfPeaks);
            List<double[]> ranges = Ranges(s);
            int[] segments = new int[ranges.Count];
            double[,] lowhigh = new double[2, ranges.Count];
            for (int r = 0; r < ranges.Count; r++)
            {
                lowhigh[0, r] = ranges[r][0];
                lowhigh[1, r] = ranges[r][1];
                for (int i = 0; i < list.GetLength(1); i++)
                    if (list[0, i] >= ranges[r][0] && list[0, i] <= ranges[r][1])
                        segments[r]++;
            }
            Output(list, ref pvarMassList, ref pvarPeakFlags, ref pnArraySize);
            pvarSegments = segments;
            pnNumSegments = ranges.Count;
            pvarLowHighMassRange = lowhigh;
        }

        public void GetLabelData(ref object pvarLabels, ref object pvarFlags, ref int pnScanNumber)
        {
            Scan s = ScanAt(pnScanNumber);
            if (s == null)
                return;
            double[,] labels = new double[6, s.Peaks.Count];
            for (int i = 0; i < s.Peaks.Count; i++)
                for (int k = 0; k < 6; k++)
                    labels[k, i] = s.Peaks[i][k];
            pvarLabels = labels;
            // Every flag here is zero, so no peak is ever reported as saturated or otherwise
            // marked, whereas the vendor's reader sets flags for each peak from the raw file.
            pvarFlags = new byte[6, s.Peaks.Count];
        }

        public void GetScanHeaderInfoForScanNum(int nScanNumber, ref int pnNumPackets, ref double pdStartTime, ref double pdLowMass, ref double pdHighMass, ref double pdTIC, ref double pdBasePeakMass, ref double pdBasePeakIntensity, ref int pnNumChannels, ref int pbUniformTime, ref double pdFrequency)
        {
            Scan s = ScanAt(nScanNumber);
            if (s == null)
                return;
            List<double[]> ranges = Ranges(s);
            double[] basepeak = BasePeak(s);
            pnNumPackets = s.Peaks.Count;
            pdStartTime = s.RT;
            pdLowMass = ranges.Min(r => r[0]);
            pdHighMass = ranges.Max(r => r[1]);
            pdTIC = s.Peaks.Sum(p => p[1]);
            pdBasePeakMass = basepeak[0];
            pdBasePeakIntensity = basepeak[1];
            pnNumChannels = 0;
            pbUniformTime = 0;
            pdFrequency = 0;
        }

        public void GetChroData(int nChroType1, int nChroOperator, int nChroType2, string bstrFilter, string bstrMassRanges1, string bstrMassRanges2, double dDelay, ref double pdStartTime, ref double pdEndTime, int nSmoothingType, int nSmoothingValue, ref object pvarChroData, ref object pvarPeakFlags, ref int pnArraySize)
        {
            // Types 0 (mass ranges), 1 (TIC) and 2 (base peak) are the ones the format holds.
            if (!Has(r => 3, nChroType1))
                return;
            List<double[]> ranges = (nChroType1 == 0) ? Ranges(bstrMassRanges1) : null;
            double start = pdStartTime, end = pdEndTime;
            List<Scan> scans = m_raw.Scans.Where(s => Matches(s, bstrFilter) && s.RT >= start && (end <= 0 || s.RT <= end)).ToList();
            double[,] chro = new double[2, scans.Count];
            for (int i = 0; i < scans.Count; i++)
            {
                chro[0, i] = scans[i].RT;
                chro[1, i] = (nChroType1 == 1) ? scans[i].Peaks.Sum(p => p[1]) : (nChroType1 == 2) ? BasePeak(scans[i])[1] : SumInside(scans[i], ranges);
            }
            if (scans.Count > 0)
            {
                pdStartTime = scans[0].RT;
                pdEndTime = scans[scans.Count - 1].RT;
            }
            pvarChroData = chro;
            pvarPeakFlags = null;
            pnArraySize = scans.Count;
        }

        void GetLog(List<string[]> log, ref object pvarLabels, ref object pvarValues, ref int pnArraySize)
        {
            pvarLabels = log.Select(e => e[0]).ToArray();
            pvarValues = log.Select(e => e[1]).ToArray();
            pnArraySize = log.Count;
        }

        public void GetStatusLogForScanNum(int nScanNumber, ref double pdStatusLogRT, ref object pvarLabels, ref object pvarValues, ref int pnArraySize)
        {
            Scan s = ScanAt(nScanNumber);
            if (s == null)
                return;
            pdStatusLogRT = s.RT;
            GetLog(s.Status, ref pvarLabels, ref pvarValues, ref pnArraySize);
        }

        public void GetTrailerExtraForScanNum(int nScanNumber, ref object pvarLabels, ref object pvarValues, ref int pnArraySize)
        {
            Scan s = ScanAt(nScanNumber);
            if (s != null)
                GetLog(s.Trailer, ref pvarLabels, ref pvarValues, ref pnArraySize);
        }

        public void GetErrorLogItem(int nItemNumber, ref double pdRT, ref string pbstrErrorMessage)
        {
            if (!Has(r => r.Errors.Count, nItemNumber))
                return;
            pdRT = m_raw.Errors[nItemNumber].Key;
            pbstrErrorMessage = m_raw.Errors[nItemNumber].Value;
        }

        public void GetTuneData(int nSegmentNumber, ref object pvarLabels, ref object pvarValues, ref int pnArraySize)
        {
            if (Has(r => r.Tune.Count, nSegmentNumber))
                GetLog(m_raw.Tune[nSegmentNumber], ref pvarLabels, ref pvarValues, ref pnArraySize);
        }

        public void GetInstMethod(int nInstMethodItem, ref string pbstrInstMethod)
        {
            if (Has(r => r.Methods.Count, nInstMethodItem))
                pbstrInstMethod = m_raw.Methods[nInstMethodItem];
        }
    }
}
