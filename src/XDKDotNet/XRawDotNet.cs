/*
 * Wraps one MSFileReaderLib raw-file reader object behind methods that each return an int status.
 * A method returns FAIL (-1) when the wrapped call throws, and stores the exception for
 * GetException. Otherwise it returns 1, or the library's own error code when IsError reports a
 * flag. Every method goes through the same Xraw object created in the constructor, so Open has to
 * run before any query, and Close ends the file. Many readers unpack the COM variant arrays,
 * indexed [row, point], into structs or parallel lists. Those lists are appended to, not cleared.
 * Some calls hold a static lock shared by all instances; the others call the reader without it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MSFileReaderLib; 

namespace XDKDotNet
{
	/// <summary>
	/// Each instance owns its own reader object, open flag and last exception; only m_lock and
	/// G_ICounter are shared across every instance in the process.
	/// </summary>
	public class XRawDotNet
	{
		/// <summary>
		/// Numbers instances in creation order: the constructor copies the current value into
		/// m_icounter and then increments it, so the first instance gets 0 and the second gets 1.
		/// </summary>
		private static int G_ICounter = 0;
		/// <summary>
		/// Returned when the wrapped call throws, when a required array size comes back below 1
		/// (below 0 in GetMassListFromScanNum), or when label or mass data comes back null; success
		/// paths return 1 unless the library reports an error code.
		/// </summary>
		public const int FAIL = -1;
		public const int SUCCESS = 1;
		public const int CANCELED = 0;
		/// <summary>
		/// Holds the last exception caught by any method of this instance; no method resets it, so
		/// after a later successful call it still describes the older failure.
		/// </summary>
		public System.Exception m_eException = null;
		/// <summary>
		/// Callers read this to learn whether Open succeeded; Open sets it and Close clears it
		/// after a Close that did not throw.
		/// </summary>
		public bool b_FlagFileIsOpen = false;
		/// <summary>
		/// Only the file-name part of the trimmed path is kept, e.g. a path ending in
		/// \data\run1.raw stores run1.raw.
		/// </summary>
		private string m_fname = String.Empty;
		/// <summary>
		/// A single static string object used as the lock target, so the locked calls of all
		/// XRawDotNet instances never run at the same time, even on different files.
		/// </summary>
		private  static string m_lock = "LOCK";
		/// <summary>
		/// This instance's sequence number, taken from G_ICounter when it was constructed.
		/// </summary>
		int m_icounter;
		public MSFileReaderLib.IXRawfile3 Xraw3 = null;
        public MSFileReaderLib.IXRawfile2 Xraw2 = null;
        public MSFileReaderLib.IXRawfile4 Xraw4 = null;
        public MSFileReaderLib.IXRawfile Xraw0 = null;

		/// <summary>
		/// The COM reader object that the shared error checks always query; it is created once per
		/// instance and stays in place across Open and Close.
		/// </summary>
		public MSFileReaderLib.MSFileReader_XRawfile Xraw = null;
		/// <summary>
		/// Creates the reader as soon as the wrapper is built, so constructing an instance already
		/// needs the COM class to be creatable, before any file is named.
		/// </summary>
		public XRawDotNet()
		{
			Xraw = new MSFileReader_XRawfile();
			m_icounter = G_ICounter++;
		}

		/// <summary>
		/// Empty when no call has failed yet, because m_eException stays null until a catch block
		/// sets it.
		/// </summary>
		public string GetException()
		{
			// Convert.ToString calls the exception's ToString, so the text carries the exception
			// type, message and stack trace, not just the message.
			return Convert.ToString(m_eException);
		}

		private void Log(string msg)
        {
        }

		/// <summary>
		/// Opens a raw file under the shared lock and then checks the reader's error state. It
		/// returns FAIL if anything throws, 1 on a clean open, or the library's error code when
		/// IsError sets a positive flag.
		/// </summary>
		public int Open(string sFileName) {
			try 
			{
				// Trim removes surrounding whitespace, so a path with a trailing space or newline
				// still opens; a null argument throws here and is reported as FAIL.
				string fullpath = sFileName.Trim();
				// FileInfo only parses the path and does not require the file to exist, so a
				// missing file surfaces through the reader's Open rather than here; an empty or
				// malformed path throws here instead.
				System.IO.FileInfo F = new System.IO.FileInfo(fullpath);
				m_fname = F.Name;
				lock (m_lock)
				{
				Log("Opening " + F.Name);
                Xraw.Open(fullpath); Log("Opened");
				}
				// This is set as soon as Open returns without throwing, and cleared again when the
				// IsError check below reports an error code.
				b_FlagFileIsOpen = true;
			}
			catch (System.Exception e1)
			{
				m_eException = e1;
				return FAIL;
			}
			// result starts at 1 (SUCCESS) and changes only when the reader reports an error; Open
			// treats only a flag above zero as an error.
			int flagError = 0; int result = 1;
			Xraw.IsError(ref flagError);
			// On error the open flag is dropped and the library's code replaces 1, so callers see
			// that code rather than SUCCESS or FAIL.
			if (flagError > 0) {	Xraw.GetErrorCode(ref result);	b_FlagFileIsOpen = false; }
			return result;                               
		}
		/// <summary>
		/// Closes the reader under the shared lock and returns SUCCESS without asking IsError, so
		/// only a thrown exception produces FAIL here.
		/// </summary>
		public int Close() 
		{
			try 
			{
				lock (m_lock)
				{
                Xraw.Close();
				}
				Log("Close");
				// The lookup counter is not reset on Close, so the logged total accumulates over
				// every file this instance has opened.
				Log("m_GetFilterForScanNum_cnt=" + m_GetFilterForScanNum_cnt);
				b_FlagFileIsOpen = false;
			}
			catch (System.Exception e1)
			{
				m_eException = e1;			 
				Log("Exception");
				return FAIL; 
			}
			return SUCCESS;
		}
		/// <summary>
		/// Passes both numbers unchanged to the reader under the lock. Scan and retention-time
		/// queries issued afterwards use whatever controller this selected, so call it after Open
		/// and before them.
		/// </summary>
		public int SetCurrentController(int nInstNum, int nControllerNum)
		{
			try 
			{
				lock (m_lock)
				{
                    Xraw.SetCurrentController(nInstNum, nControllerNum);
					Log("SetCurrentController");
				}
			}
			catch (System.Exception e1)
			{
				Log("Exception");
				m_eException = e1;
				return FAIL;
			}
			// The error check runs after the lock is released; a flag above zero replaces the 1 in
			// result with the library's code.
			int flagError = 0; int result = 1;
			Xraw.IsError(ref flagError);
			if (flagError > 0) {	Xraw.GetErrorCode(ref result);	Log("ERROR SetCurrentController"); }
			return result;                                
		}
		/// <summary>
		/// The scan number is written straight into the caller's variable; treat it as valid only
		/// when the return value is 1.
		/// </summary>
		public int GetLastSpectrumNumber(ref int nLastScanNum)
		{
			try
			{
				lock (m_lock)
				{
                Xraw.GetLastSpectrumNumber(ref nLastScanNum);
				}
				Log("GetLastSpectrumNumber:" + nLastScanNum);
			}
			catch (System.Exception e1)
			{
				m_eException = e1;			Log("Exception");
				return FAIL;
			}
			int flagError = 0; int result = 1;
			// Unlike Open and SetCurrentController, this check treats any non-zero flag as an
			// error, negative values included.
			Xraw.IsError(ref flagError);if (flagError != 0) { Xraw.GetErrorCode(ref result);	Log("ERROR"); }
			return result;                          
		}
		public int GetFirstSpectrumNumber(ref int nFirstScanNum)
		{
			try
			{
				lock (m_lock)
				{
				Xraw.GetFirstSpectrumNumber(ref nFirstScanNum);
				}
				Log("GetFirstSpectrumNumber:" + nFirstScanNum);
			}
			catch (System.Exception e1)
			{
				m_eException = e1;				Log("Exception");
				return FAIL;
			}
			int flagError = 0; int result = 1;
			Xraw.IsError(ref flagError); if (flagError != 0) {	Xraw.GetErrorCode(ref result);	Log("ERROR"); }
			return result;                         
		}
		/// <summary>
		/// Calls the same library method as GetNumSpectra further down, without the lock and
		/// without logging; both return the count through the caller's variable.
		/// </summary>
		public int GetNumberSpectra(ref int nNumberOfSpectra)
		{
			try
			{
				Xraw.GetNumSpectra(ref nNumberOfSpectra);
			}
			catch (System.Exception e1)
			{
				m_eException = e1;
				return FAIL;
			}
			int flagError = 0; int result = 1;
			Xraw.IsError(ref flagError);
			if (flagError != 0) {  Xraw.GetErrorCode(ref result);  }
			return result;                            
		}
		/// <summary>
		/// Neither this nor GetEndTime takes the shared lock; the time is written directly into the
		/// caller's double.
		/// </summary>
		public int GetStartTime(ref double dStartTime)
		{
			try
			{
				Xraw.GetStartTime(ref dStartTime);
			}
			catch (System.Exception e1)
			{
				m_eException = e1;
				return FAIL;
			}
			int flagError = 0; int result = 1;
			Xraw.IsError(ref flagError); if (flagError != 0) { Xraw.GetErrorCode(ref result); }
			return result;                   
		}
		public int GetEndTime(ref double dEndTime)
		{
			try
			{
				Xraw.GetEndTime(ref dEndTime);
			}
			catch (System.Exception e1)
			{
				m_eException = e1;
				return FAIL;
			}
			int flagError = 0; int result = 1;
			Xraw.IsError(ref flagError);if (flagError != 0) {	Xraw.GetErrorCode(ref result);	}
			return result;                         
		}

        // Retrieve retention time for specified scan number from the current controller
        public int RTFromScanNum(Int32 n_ScanNumber, ref double d_RT)
        {
            try
            {
                lock (m_lock)
                {
                // Only this direction of the scan/time conversion holds the shared lock;
                // ScanNumFromRT below calls the reader unlocked.
                Xraw.RTFromScanNum(n_ScanNumber, ref d_RT);
                }
            }
            catch (Exception e1)
            {
                m_eException = e1; Log("Exception");
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); if (flagError != 0) {	Xraw.GetErrorCode(ref result); Log("ERROR");}
            return result;                      
        }

        // Retrieve scan number that closely matches the retention time from the current controller
        public int ScanNumFromRT(Double d_RT, ref int n_ScanNumber)
        {
            try
            {
                Xraw.ScanNumFromRT(d_RT, ref n_ScanNumber);
            }
            catch (Exception e1)
            {
                m_eException = e1;
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); if (flagError != 0) {  Xraw.GetErrorCode(ref result);	}
            return result;                         
        }

        /// <summary>
        /// Returns the reader's variants untouched: objMassList and objPeaks are whatever the
        /// library fills, and nArraySize is the point count it reports. Unlike the list-building
        /// variants, zero points still returns 1; only a negative size gives FAIL.
        /// </summary>
        public int GetMassListFromScanNum(int nScanNumber, string sUserFilter, int nThresholdType, int nThresholdValue, int nMaxNumPeaks, bool bCentroidScanData, ref double dCentroidWidth, ref object objMassList, ref Object objPeaks, ref int nArraySize)
        {
            try
            {
                // The reader takes the centroid switch as an int, so true becomes 1 and false
                // becomes 0.
                int nCenteroidScanData = 0;
                if(bCentroidScanData == true)
                    nCenteroidScanData = 1;

                lock (m_lock)
                {
                // nScanNumber is passed by ref to match the library signature, but because it is a
                // value parameter here, any scan number the reader writes back stays local.
                Xraw.GetMassListFromScanNum(ref nScanNumber, sUserFilter, nThresholdType, nThresholdValue, nMaxNumPeaks, nCenteroidScanData, ref dCentroidWidth, 
                    ref objMassList, ref objPeaks, ref nArraySize);
                }
                Log("GetMassListFromScanNum");

                bCentroidScanData = true;
                if (nCenteroidScanData == 0) 
                    bCentroidScanData = false;
            }
            catch (Exception e1)
            {
                m_eException = e1; 
                Log("Exception");
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); 
            // A flag above zero returns the library's code straight away, before the size test.
            if (flagError > 0)
            {
                Xraw.GetErrorCode(ref result);
                Log("ERROR1");
                return result;
            }
            // A size below zero is treated as failure; a size of zero passes through to the final
            // check and returns 1.
            if (nArraySize < 0) 
            {
                Log("ERROR2");
                return FAIL;
            }
            Xraw.IsError(ref flagError); if (flagError != 0) { Xraw.GetErrorCode(ref result); Log("ERROR"); }
            return result;                                   
        }
       /// <summary>
       /// Runs the same reader call as GetMassListFromScanNum, without the shared lock, and unpacks
       /// the points into strMassList entries appended to listMassList. An empty scan returns FAIL
       /// rather than 1.
       /// </summary>
       public int GetMassListFromScanNum2(int nScanNumber, string sUserFilter, int nThresholdType, int nThresholdValue, int nMaxNumPeaks, bool bCentroidScanData, ref double dCentroidWidth, ref List<strMassList> listMassList, ref int nArraySize)
        {
            // New holders are made for each call, so a variant from an earlier call cannot be read
            // back by mistake.
            cvarMassList cvarMassList = new cvarMassList();
            cvarPeakFlags varPeakFlags = new cvarPeakFlags();
            try
            {
                int nCenteroidScanData = 0;
                if (bCentroidScanData == true)
                    nCenteroidScanData = 1;

                Xraw.GetMassListFromScanNum(ref nScanNumber, sUserFilter, nThresholdType, nThresholdValue, nMaxNumPeaks, nCenteroidScanData, ref dCentroidWidth,
                    ref cvarMassList.varMassList, ref varPeakFlags.varPeakFlags, ref nArraySize);

                bCentroidScanData = true;
                if (nCenteroidScanData == 0)
                    bCentroidScanData = false;
            }
            catch (Exception e1)
            {
                m_eException = e1;
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError);
            // Any non-zero flag returns the library's code before the list is touched, so on error
            // listMassList keeps only what the caller passed in.
            if (flagError != 0) {	Xraw.GetErrorCode(ref result); return result;	}
            // Fewer than one point returns FAIL before the cast, so the unpacking loop never runs
            // on an empty result.
            if (nArraySize < 1)  {	return FAIL;	}
            // Row 0 of the [2, n] array holds masses and row 1 intensities, one column per point;
            // e.g. columns (400.1, 5000) and (401.2, 800) become two entries in that order.
            double[,] Scan = (double[,])cvarMassList.varMassList;
            // The loop bound is nArraySize, not the array length, and listMassList is not cleared
            // first, so reusing one list for two calls holds both scans' points.
            for (Int64 i = 0; i < nArraySize; i++)
            {
                strMassList strML = new strMassList();

                System.Double dMass = Scan[0, i];
                System.Double dInt = Scan[1, i];
                strML.dMass = dMass;
                strML.dInt = dInt;
                listMassList.Add(strML);
            }
            Xraw.IsError(ref flagError); if (flagError != 0) {	Xraw.GetErrorCode(ref result); }
            return result;                                   
        }
        /// <summary>
        /// Same unpacking as GetMassListFromScanNum2, but the scan is chosen by retention time; dRT
        /// is a value parameter, so a time the reader writes back stays local.
        /// </summary>
        public int GetMassListFromRT(double dRT, string sUserFilter, int nThresholdType, int nThresholdValue, int nMaxNumPeaks, bool bCentroidScanData, ref double dCentroidWidth,
            ref List<strMassList> listMassList, ref int nArraySize)
        {
            cvarMassList cvarMassList = new cvarMassList();
            cvarPeakFlags varPeakFlags = new cvarPeakFlags();
            try
            {
                int nCenteroidScanData = 0;
                if (bCentroidScanData == true)
                    nCenteroidScanData = 1;

                Xraw.GetMassListFromRT(ref dRT, sUserFilter, nThresholdType, nThresholdValue, nMaxNumPeaks, nCenteroidScanData, ref dCentroidWidth,
                    ref cvarMassList.varMassList, ref varPeakFlags.varPeakFlags, ref nArraySize);

                bCentroidScanData = true;
                if (nCenteroidScanData == 0)
                    bCentroidScanData = false;
            }
            catch (Exception e1)
            {
                m_eException = e1;
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError);
            if (flagError != 0) { Xraw.GetErrorCode(ref result); return result; }
            // An empty result returns FAIL before the array is cast.
            if (nArraySize < 1) { return FAIL; }
            // Row 0 is mass and row 1 intensity, just as in the by-scan-number variant.
            double[,] Scan = (double[,])cvarMassList.varMassList;
            for (Int64 i = 0; i < nArraySize; i++)
            {
                strMassList strML = new strMassList();

                System.Double dMass = Scan[0, i];
                System.Double dInt = Scan[1, i];
                strML.dMass = dMass;
                strML.dInt = dInt;
                listMassList.Add(strML);
            }
            Xraw.IsError(ref flagError); if (flagError != 0) { Xraw.GetErrorCode(ref result); }
            return result;                                   
        }
        /// <summary>
        /// Passes the averaging range and both background ranges by ref, so the caller receives any
        /// values the reader writes into them. The resulting points are unpacked exactly as in
        /// GetMassListFromScanNum2, and zero points returns FAIL.
        /// </summary>
        public int GetAverageMassList(ref int nFirstAvgScanNumber, ref int nLastAvgScanNumber, ref int nFirstBkg1ScanNumber, ref int nLastBkg1ScanNumber,
            ref int nFirstBkg2ScanNumber, ref int nLastBkg2ScanNumber, string sUserFilter, int nThresholdType, int nThresholdValue, int nMaxNumPeaks, bool bCentroidResult, ref double dCentroidWidth,
            ref List<strMassList> listMassList, ref int nArraySize)
        {
            cvarMassList cvarMassList = new cvarMassList();
            cvarPeakFlags varPeakFlags = new cvarPeakFlags();
            try
            {
                // The reader takes the centroid switch as an int, so the bool is converted to 1 or
                // 0 first.
                int nCenteroidResult = 0;
                if (bCentroidResult == true)
                    nCenteroidResult = 1;

                Xraw.GetAverageMassList(ref nFirstAvgScanNumber, ref nLastAvgScanNumber, ref nFirstBkg1ScanNumber, ref nLastBkg1ScanNumber,
                    ref nFirstBkg2ScanNumber, ref nLastBkg2ScanNumber, sUserFilter, nThresholdType, nThresholdValue, nMaxNumPeaks, nCenteroidResult, ref dCentroidWidth,
                    ref cvarMassList.varMassList, ref varPeakFlags.varPeakFlags, ref nArraySize);

                bCentroidResult = true;
                if (nCenteroidResult == 0)
                    bCentroidResult = false;
            }
            catch (Exception e1)
            {
                m_eException = e1;
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError);
            if (flagError != 0) { Xraw.GetErrorCode(ref result); return result; }
            if (nArraySize < 1) { return FAIL; }
            double[,] Scan = (double[,])cvarMassList.varMassList;
            for (Int64 i = 0; i < nArraySize; i++)
            {
                strMassList strML = new strMassList();

                System.Double dMass = Scan[0, i];
                System.Double dInt = Scan[1, i];
                strML.dMass = dMass;
                strML.dInt = dInt;
                listMassList.Add(strML);
            }
            Xraw.IsError(ref flagError); if (flagError != 0) { Xraw.GetErrorCode(ref result); }
            return result;                                   
        }

        /// <summary>
        /// Requests a chromatogram built from two trace types joined by nChroOperator, with
        /// optional smoothing. It unpacks the result into strChroList (time, intensity) entries
        /// appended to listChroList. dStartTime and dEndTime are by ref, so the caller receives
        /// whatever range the reader writes back.
        /// </summary>
        public int GetChroData(int nChroType1, int nChroOperator, int nChroType2, string sFilter, string sMassRange1, string sMassRange2, double dDelay,
            ref double dStartTime, ref double dEndTime, int nSmoothingType, int nSmoothingValue, ref List<strChroList> listChroList, ref int nArraySize)
        {
            cvarChroData varChroData = new cvarChroData();
            cvarPeakFlags varPeakFlags = new cvarPeakFlags();
            try
            {
           
                Xraw.GetChroData(nChroType1, nChroOperator, nChroType2, sFilter, sMassRange1, sMassRange2, dDelay,
                    ref dStartTime, ref dEndTime, nSmoothingType, nSmoothingValue, ref varChroData.varChroData, ref varPeakFlags.varPeakFlags, ref nArraySize);
            }
            catch (Exception e1)
            {
                m_eException = e1; 
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError);
            if (flagError != 0) {Xraw.GetErrorCode(ref result);return result;	}
            // No points returns FAIL before the cast, even though the reader reported no error.
            if (nArraySize < 1) { return FAIL; }

            // Row 0 is time and row 1 intensity; e.g. a column (0.52, 12000) becomes dTime 0.52
            // and dInt 12000.
            double[,] ChroData = (double[,])varChroData.varChroData;
            for (Int64 i = 0; i < nArraySize; i++)
            {
                strChroList strCL = new strChroList();
                double dTime = ChroData[0, i];
                double dInt = ChroData[1, i];
                strCL.dTime=dTime;
                strCL.dInt = dInt;
                listChroList.Add(strCL);
            }
            Xraw.IsError(ref flagError);
            if (flagError != 0) {Xraw.GetErrorCode(ref result);} 
            return result;                                   
        }
        /// <summary>
        /// Returns the reader's filter strings preceded by an extra "None" entry. Two filters from
        /// the reader give the list None, f1, f2, appended after anything already in
        /// listFiltersList. nArraySize keeps the reader's count, which excludes that extra entry.
        /// </summary>
        public int GetFilters2(ref List<string> listFiltersList, ref int nArraySize)
        {
            cvarFilters varFilters = new cvarFilters();
            try
            {
                Xraw.GetFilters(ref varFilters.varFilters, ref nArraySize);
            }
            catch (System.Exception e1)
            {
                m_eException = e1;          
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError);
            if (flagError != 0) { Xraw.GetErrorCode(ref result); return result; }
            if (nArraySize < 1) { return FAIL; }
            string[] strFilters = (string[])varFilters.varFilters;
            // "None" is added ahead of the reader's filters, so in a list that started empty,
            // index 0 never corresponds to a reader filter.
            string Nonefilter = "None";
            listFiltersList.Add(Nonefilter);
            // foreach uses the string array's own length, not nArraySize, so the two can disagree
            // without an exception.
            foreach (string sFilter in strFilters)
            {
                listFiltersList.Add(sFilter);
            }
            Xraw.IsError(ref flagError);if (flagError != 0) { Xraw.GetErrorCode(ref result); }
            return result;                            
        }
        /// <summary>
        /// Passes the filter variant through untouched; the caller casts it. FAIL when the reader
        /// reports fewer than one filter.
        /// </summary>
        public int GetFilters(ref object objFiltersList, ref int nArraySize)
        {
            try
            {
                Xraw.GetFilters(ref objFiltersList, ref nArraySize);
            }
            catch (System.Exception e1)
            {
                m_eException = e1;          
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError);
            if (flagError != 0) { Xraw.GetErrorCode(ref result); return result; }
            if (nArraySize < 1) { return FAIL; }
            Xraw.IsError(ref flagError);
            if (flagError != 0) { Xraw.GetErrorCode(ref result); }
            return result;                           
        }
        /// <summary>
        /// Unlocked single-value query following the common pattern: the value goes straight into
        /// the caller's double, and the return is 1 or the library's code.
        /// </summary>
        public int GetMassResolution( ref double dResolution)
        {
            try { 
                
            Xraw.GetMassResolution(ref dResolution);
            }
            catch (System.Exception e1)
            {
                m_eException = e1;          
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); if (flagError != 0) { Xraw.GetErrorCode(ref result); }
            return result;                      
        }
        /// <summary>
        /// Counts filter lookups that did not throw on this instance; Close logs the running total.
        /// </summary>
        private int m_GetFilterForScanNum_cnt = 0;
        public int GetFilterForScanNum(int nScanNumber, ref string  s_ScanFilter)
        {
            try
            {
                // A new BStr holder gives the reader a string field to write into, starting as
                // null for each call.
                s_FilterString s_FilterST = new s_FilterString();
                lock (m_lock)
                {
                Xraw.GetFilterForScanNum(nScanNumber, ref s_FilterST.s_ScanFilter);
                }

                // Counted before the error check, so a lookup the reader flags as an error still
                // raises the count.
                m_GetFilterForScanNum_cnt++;
                s_ScanFilter = s_FilterST.s_ScanFilter;
            }
            catch (System.Exception e1)
            {
                m_eException = e1;Log("Exception");
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); if (flagError != 0) {	Xraw.GetErrorCode(ref result); Log("ERROR");}
            return result;
        }
        /// <summary>
        /// Same as GetFilterForScanNum but keyed by retention time, without the lock and without
        /// counting.
        /// </summary>
        public int GetFilterForScanRT(double d_RT, ref string s_ScanFilter)
        {
            try
            {
                s_FilterString s_FilterST = new s_FilterString();
                Xraw.GetFilterForScanRT(d_RT, ref s_FilterST.s_ScanFilter);
                s_ScanFilter = s_FilterST.s_ScanFilter;
            }
            catch (System.Exception e1)
            {
                m_eException = e1;          
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); if (flagError != 0) { Xraw.GetErrorCode(ref result); }
            return result;                   
        }
        /// <summary>
        /// Reads the header values of one scan under the shared lock. The uniform-time flag is
        /// converted from bool to int for the call and back afterwards. Because b_UniformTime is by
        /// ref, the caller receives the reader's answer: 0 gives false, any other value true.
        /// </summary>
        public int GetScanHeaderInfoForScanNum(Int32 nScanNumber, ref Int32 n_NumPackets, ref Double d_StartTime, ref Double d_LowMass, ref Double d_HighMass, ref Double d_TIC,
            ref Double d_BasePeakMZ, ref Double d_BasePeakIntensity, ref Int32 n_NumberChannels, ref bool b_UniformTime, ref Double d_Frequency)
        {
            try
            {
                // The caller's incoming bool seeds the int, so a value the reader leaves unchanged
                // comes back as it went in.
                int nUniformTime = 0;
                if (b_UniformTime == true)
                    nUniformTime = 1;

                lock (m_lock)
                {
                    Xraw.GetScanHeaderInfoForScanNum(nScanNumber, ref n_NumPackets, ref d_StartTime, ref d_LowMass, ref d_HighMass, ref d_TIC, ref d_BasePeakMZ,
                        ref d_BasePeakIntensity, ref n_NumberChannels, ref nUniformTime, ref d_Frequency);
                }
                Log("GetScanHeaderInfoForScanNum");
                b_UniformTime = true;
                if (nUniformTime == 0)
                    b_UniformTime = false;

            }
            catch (System.Exception e1)
            {
                m_eException = e1;
                Log("Exception");
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); if (flagError != 0) {Xraw.GetErrorCode(ref result);Log("ERROR");}
            return result;                                  
        }
		/// <summary>
		/// Reads label data through IXRawfile3 under the lock and returns the raw label and flag
		/// variants, leaving their casting to the caller; nScanNum is by ref.
		/// </summary>
		public int GetLabelData(ref Object cLabels, ref Object cFlags, ref int nScanNum)
		{
			// The as-cast yields null when the object does not expose IXRawfile3; the call below
			// then throws, and that is reported as FAIL.
			MSFileReaderLib.IXRawfile3 xraw3 = Xraw as MSFileReaderLib.IXRawfile3;
			try
			{
				lock (m_lock)
				{
				xraw3.GetLabelData(ref cLabels, ref cFlags, ref nScanNum);
				}
				Log("GetLabelData");
			}
			catch (System.Exception e1)
			{
				m_eException = e1; return FAIL;
			}
			int flagError = 0; int result = 1;
			Xraw.IsError(ref flagError); 
			if (flagError != 0) { Xraw.GetErrorCode(ref result); }
			return result;                             
		}
        /// <summary>
        /// Splits the label array by row into six lists (mass, intensity, resolution, baseline,
        /// noise, charge) and the flag array into six byte lists. Each list gets one entry per
        /// column, appended after what it already holds. No lock is taken.
        /// </summary>
        public int GetLabelData2(int nScanNum, ref int nArrayLength, ref List<double> listMass, ref List<double> listIntensity, ref List<double> listResolution, ref List<double> listBaseLine, ref List<double> listNoise,
            ref List<double> listCharge, ref List<byte> listFlagsSaturated, ref List<byte> listFlagsFragmented, ref List<byte> listFlagsMerged, ref List<byte> listFlagsException, ref List<byte> listFlagsReference, ref List<byte> listFlagsModified)
        {
            MSFileReaderLib.IXRawfile3 xraw3 = Xraw as MSFileReaderLib.IXRawfile3;
            object cLabels = null; 
            object cFlags = null;
            try
            {
                xraw3.GetLabelData(ref cLabels, ref cFlags, ref nScanNum); 
            }
            catch (System.Exception e1)
            {
                m_eException = e1; return FAIL;
            }
            // A scan without label data, or a failed call, leaves the label array null.
            if (cLabels == null) { return FAIL; }
            double[,] _Labels = (double[,])cLabels; 
            byte[,] _Flags = (byte[,])cFlags;
            // The label array's column count is the label count, written back to the caller; e.g.
            // a [6, 250] array gives nArrayLength 250.
            nArrayLength = _Labels.GetLength(1);
            for (int i = 0; i < nArrayLength; i++)
            {
                listMass.Add(_Labels[0, i]);
                listIntensity.Add(_Labels[1, i]);
                listResolution.Add(_Labels[2, i]);
                listBaseLine.Add(_Labels[3, i]);
                listNoise.Add(_Labels[4, i]);
                listCharge.Add(_Labels[5, i]);
            }
            // The flag lists use the flag array's own column count, so their length follows that
            // array rather than nArrayLength.
            int nArrayLength2 = _Flags.GetLength(1);
            for (int i = 0; i < nArrayLength2; i++)
            {
                listFlagsSaturated.Add(_Flags[0, i]);
                listFlagsFragmented.Add(_Flags[1, i]);
                listFlagsMerged.Add(_Flags[2, i]);
                listFlagsException.Add(_Flags[3, i]);
                listFlagsReference.Add(_Flags[4, i]);
                listFlagsModified.Add(_Flags[5, i]);
            }
            // The reader's error state is checked only after both arrays are unpacked, so the
            // lists may already be filled when a library error code is returned.
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError);
            if (flagError != 0) { Xraw.GetErrorCode(ref result); }
            return result;                 
        }

        /// <summary>
        /// Reads a segmented scan through IXRawfile3 and unpacks four outputs: mass/intensity
        /// points, per-point flag bytes, segment entries, and a low/high mass range per column of
        /// the range array. nScanNum is by ref, so the caller sees any scan number the reader
        /// writes back.
        /// </summary>
        public int GetSegmentedScanFromSegmentData(ref Int32 nScanNum, string s_ScanFilter, int nIntensityCutOffType, int nIntensityCutOffValue, int nMaxNumberOfPeaks, bool bCentroidResult, ref double dCentroidPeakWidth,
            ref List<strMassList> listMassList, ref List<byte> listFlagList, ref int nArraySize, ref List<int> listSegments, ref int nNumberOfSegments, ref List<strMassRannge> listLowHighMassRange)
        {
            MSFileReaderLib.IXRawfile3 xraw3 = Xraw as MSFileReaderLib.IXRawfile3;
            cvarMassList cvarMassList = new cvarMassList();
            cvarPeakFlags cvarPeakFlags = new cvarPeakFlags();
            object varSegments = new object();
            object varLowHighMassRange = new object();
            try
            {

                // The reader takes the centroid switch as an int, so the bool becomes 1 or 0.
                int nCenteroidScanData = 0;
                if (bCentroidResult == true)
                    nCenteroidScanData = 1;
                
                xraw3.GetSegmentedMassListFromScanNum(ref nScanNum, s_ScanFilter, nIntensityCutOffType, nIntensityCutOffValue, nMaxNumberOfPeaks, nCenteroidScanData,
                    ref dCentroidPeakWidth, ref cvarMassList.varMassList, ref cvarPeakFlags.varPeakFlags, ref nArraySize, ref varSegments, ref nNumberOfSegments, ref varLowHighMassRange);

                bCentroidResult = true;
                if (nCenteroidScanData == 0)
                    bCentroidResult = false;
            }
            catch (System.Exception e1)
            {
                m_eException = e1;
                return FAIL; 
            }
            // A failed call leaves the mass list null.
            if (cvarMassList.varMassList == null) { return FAIL; }
            // The point count used below is the nArraySize the reader returned; row 0 is mass and
            // row 1 intensity.
            double[,] Scan = (double[,])cvarMassList.varMassList;
            for (Int64 i = 0; i < nArraySize; i++)
            {
                strMassList strML = new strMassList();
               
                System.Double dMass = Scan[0, i];
                System.Double dInt = Scan[1, i];
                strML.dMass = dMass;
                strML.dInt = dInt;
                listMassList.Add(strML);
            }
            // Flags arrive as a one-dimensional byte array, one entry per point. When they are
            // absent, the flag list is cleared, dropping what the caller passed in, while the mass
            // list keeps its earlier entries.
            if (cvarPeakFlags.varPeakFlags != null)
            {
                byte[] Flags = (byte[])cvarPeakFlags.varPeakFlags;
                for (Int64 i = 0; i < nArraySize; i++)
                {
                    listFlagList.Add(Flags[i]);
                }
            }
            else
            {
                listFlagList.Clear();
            }
            // One segment entry is appended per segment, using the count the reader reported in
            // nNumberOfSegments.
            int[] arrSegments = (int[])varSegments;
            for (Int64 i = 0; i < nNumberOfSegments; i++)
            {
                listSegments.Add(arrSegments[i]);
            }
            // The range count comes from the array's column count; row 0 is the low mass and row 1
            // the high mass, so a [2, 3] array yields three strMassRannge entries.
            double[,] LowHighArr = (double[,])varLowHighMassRange;
            for (Int64 i = 0; i < LowHighArr.GetLength(1); i++)
            {
                strMassRannge strMM = new strMassRannge();
                strMM.dLowMass = LowHighArr[(Int64)0, i];
                strMM.dHighMass = LowHighArr[(Int64)1, i];
                listLowHighMassRange.Add(strMM);
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError);
            if (flagError != 0) { Xraw.GetErrorCode(ref result); }
            return result;                        
        }
        /// <summary>
        /// Hands the caller's string by ref straight to IXRawfile3, so the event text arrives
        /// without a BStr holder.
        /// </summary>
        public int GetScanEventFromScanNumber(int nScanNumber, ref string sScanEvent)
        {
            MSFileReaderLib.IXRawfile3 xraw3 = Xraw as MSFileReaderLib.IXRawfile3;
            try
            {
                xraw3.GetScanEventForScanNum(nScanNumber, ref sScanEvent);
            }
            catch (System.Exception e1)
            {
                m_eException = e1;          
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); if (flagError != 0) { Xraw.GetErrorCode(ref result); }
            return result;                          
        }
        /// <summary>
        /// Reads user text for a sequence row index. A null text from the reader throws on Length
        /// and is reported as FAIL.
        /// </summary>
        public int GetSeqRowUserText(int nIndex, ref string sUserText)
        {
            try
            {
                s_UserTextString s_FilterST = new s_UserTextString();
                Xraw.GetSeqRowUserText(nIndex, ref s_FilterST.s_UserText);
                // Non-empty text is copied; otherwise the output becomes an empty string.
                if (s_FilterST.s_UserText.Length > 0)
                    sUserText = s_FilterST.s_UserText;
                else
                    sUserText = "";
            }
            catch (System.Exception e1)
            {
                m_eException = e1;          
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); if (flagError != 0) { Xraw.GetErrorCode(ref result); }
            return result;                               
        }
        /// <summary>
        /// Converts the trailer labels and values into two parallel string lists, one pair per
        /// element up to nNumberElements, appended to the caller's lists. The reader is called
        /// without the lock.
        /// </summary>
        public int GetTrailerExtraForScanNum2(int nScanNumber, ref List<string> listsLabels, ref List<string> listsValues, ref int nNumberElements)
        {
            Object arrLabels = null;
            Object arrValues = null;
            try
            {
                Xraw.GetTrailerExtraForScanNum(nScanNumber, ref arrLabels, ref arrValues, ref nNumberElements);
            }
            catch (System.Exception e1)
            {
                m_eException = e1;          return FAIL;
            }
            string[] cTrLabels = (string[])arrLabels;
            string[] cTrValues = (string[])arrValues;
            // Label i and value i are appended in the same pass, so the two lists stay aligned
            // index for index.
            for (Int64 i = 0; i < nNumberElements; i++)
            {
                listsLabels.Add(cTrLabels[i]);
                listsValues.Add(cTrValues[i]);
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); if (flagError != 0) { Xraw.GetErrorCode(ref result); }
            return result;                   
        }

        /// <summary>
        /// Returns the raw trailer variants through IXRawfile3 under the shared lock, leaving their
        /// casting to the caller.
        /// </summary>
        public int GetTrailerExtraForScanNum(int nScanNumber, ref Object objLabels, ref Object objValues, ref int nNumberElements)
        {
            MSFileReaderLib.IXRawfile3 xraw3 = Xraw as MSFileReaderLib.IXRawfile3;
      
            try
            {
                lock (m_lock)
                {
                    xraw3.GetTrailerExtraForScanNum(nScanNumber, ref objLabels, ref objValues, ref nNumberElements);
                }
                Log("GetTrailerExtraForScanNum");
            }
            catch (System.Exception e1)
            {
                m_eException = e1; return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); if (flagError != 0) { Xraw.GetErrorCode(ref result); }
            return result;                              
        }
        /// <summary>
        /// Together with GetLowMass this gives the mass bounds the reader reports; both calls run
        /// without the lock and log any error.
        /// </summary>
        public int GetHighMass(ref double mzhigh)
        {
            try
            {
                Xraw.GetHighMass(ref mzhigh); 
            }
            catch (System.Exception e1)
            {
                m_eException = e1; 
                Log("Exception"); return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); if (flagError != 0) { Xraw.GetErrorCode(ref result); Log("ERROR"); }
            return result;                            
        }
        public int GetLowMass(ref double mz)
        {
            try
            {
                Xraw.GetLowMass(ref mz); 
            }
            catch (System.Exception e1)
            {
                m_eException = e1; 
                Log("Exception");
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); if (flagError != 0) { Xraw.GetErrorCode(ref result); Log("ERROR"); }
            return result;                            
        }
        
        /// <summary>
        /// The instrument name is read under the shared lock and written straight into the caller's
        /// string.
        /// </summary>
        public int GetInstName(ref string instrument)
        {
            try
            {
              lock (m_lock)
                {
                Xraw.GetInstName(ref instrument); 
                }
                Log("GetInstName");
            }
            catch (System.Exception e1)
            {
                m_eException = e1; Log("Exception");
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); if (flagError != 0) {	Xraw.GetErrorCode(ref result);	Log("ERROR");}
            return result;                              
        }
        /// <summary>
        /// Same locked pattern as GetInstName, returning an integer identifier.
        /// </summary>
        public int GetInstrumentID(ref int instid)
        {
            try
            {
                lock (m_lock)
                {
                Xraw.GetInstrumentID(ref instid); 
                }
                Log("GetInstrumentID");
            }
            catch (System.Exception e1)
            {
                m_eException = e1; 
                Log("Exception");
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); if (flagError != 0) { Xraw.GetErrorCode(ref result); Log("ERROR"); }
            return result;                             
        }
        /// <summary>
        /// Same library call as GetNumberSpectra, with logging added.
        /// </summary>
        public int GetNumSpectra(ref int nspec)
        {
            try
            {
                Xraw.GetNumSpectra(ref nspec); 
                Log("GetNumSpectra");
            }
            catch (System.Exception e1)
            {
                m_eException = e1;
                Log("Exception");
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); if (flagError != 0) { Xraw.GetErrorCode(ref result);	Log("ERROR");}
            return result;                              
        }
        /// <summary>
        /// Unlocked count query; the count goes directly into ntunes.
        /// </summary>
        public int GetNumTuneData(ref int ntunes)
        {
            try
            {
                Xraw.GetNumTuneData(ref ntunes); 
            }
            catch (System.Exception e1)
            {
                m_eException = e1;          
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); if (flagError != 0) { Xraw.GetErrorCode(ref result); }
            return result;                              
        }
        /// <summary>
        /// rt is by ref, so the caller receives the retention time the reader writes; labels and
        /// values come back as raw variants with arraysize entries.
        /// </summary>
        public int GetStatusLogForScanNum(int scann, ref double rt, ref object labels, ref object values, ref int arraysize)
        {
            try
            {
                Xraw.GetStatusLogForScanNum(scann, ref rt, ref labels, ref values, ref arraysize); 
            }
            catch (System.Exception e1)
            {
                m_eException = e1;         
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); if (flagError != 0) { Xraw.GetErrorCode(ref result); }
            return result;                                
        }
        /// <summary>
        /// Unlocked count query following the common status pattern.
        /// </summary>
        public int GetNumErrorLog(ref int nlog)
        {
            try
            {
                Xraw.GetNumErrorLog(ref nlog); 
            }
            catch (System.Exception e1)
            {
                m_eException = e1; 
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); if (flagError != 0) { Xraw.GetErrorCode(ref result); }
            return result;                          
        }
        /// <summary>
        /// The date string is whatever text the reader writes, passed through without parsing.
        /// </summary>
        public int GetAcquisitionDate(ref string date)
        {
            try
            {
                Xraw.GetAcquisitionDate(ref date); 
            }
            catch (System.Exception e1)
            {
                m_eException = e1;
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); if (flagError != 0) { Xraw.GetErrorCode(ref result); }
            return result;                         
        }
        /// <summary>
        /// Hardware and software version strings, like the date, are passed through as the reader
        /// returns them.
        /// </summary>
        public int GetInstHardwareVersion(ref string version)
        {
            try
            {
                Xraw.GetInstHardwareVersion(ref version);
            }
            catch (System.Exception e1)
            {
                m_eException = e1; 
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); if (flagError != 0) { Xraw.GetErrorCode(ref result); }
            return result;                    
        }
        /// <summary>
        /// n selects which method text to read and is passed through unchanged; the text is written
        /// into the caller's string.
        /// </summary>
        public int GetInstMethod(int n, ref string method)
        {
            try
            {
                Xraw.GetInstMethod(n, ref method); 
            }
            catch (System.Exception e1)
            {
                m_eException = e1;  
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); if (flagError != 0) { Xraw.GetErrorCode(ref result); }
            return result;                                
        }
        public int GetInstSoftwareVersion(ref string swversion)
        {
            try
            {
                Xraw.GetInstSoftwareVersion(ref swversion);
            }
            catch (System.Exception e1)
            {
               m_eException = e1; 
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); if (flagError != 0) {	Xraw.GetErrorCode(ref result); }
            return result;                                 
        }
        /// <summary>
        /// Unlocked single-value query using the common status pattern.
        /// </summary>
        public int GetMaxIntensity(ref int maxintensity)
        {
            try
            {
                Xraw.GetMaxIntensity(ref maxintensity); 
            }
            catch (System.Exception e1)
            {
                m_eException = e1;   
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); if (flagError != 0) {	Xraw.GetErrorCode(ref result); }
            return result;                                
        }
        /// <summary>
        /// segno is passed through unchanged; vars and vals come back as raw variants holding size
        /// entries.
        /// </summary>
        public int GetTuneData(int segno, ref object vars, ref object vals, ref int size)
        {
            try
            {
                Xraw.GetTuneData(segno, ref vars, ref vals, ref size); 
            }
            catch (System.Exception e1)
            {
                m_eException = e1;        
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); if (flagError != 0) { Xraw.GetErrorCode(ref result); }
            return result;                                
        }
        /// <summary>
        /// RT and msg receive the values the reader writes for item n; n is passed through
        /// unchanged.
        /// </summary>
        public int GetErrorLogItem(int n, ref double RT, ref string msg)
        {
            try
            {
                Xraw.GetErrorLogItem(n, ref RT, ref msg); 
            }
            catch (System.Exception e1)
            {
                m_eException = e1; 
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); if (flagError != 0) { Xraw.GetErrorCode(ref result); }
            return result;                     
        }
        /// <summary>
        /// Makes the same call with the same status handling as GetInstMethod; GetInstMethod2, 3
        /// and 4 below do the same.
        /// </summary>
        public int GetInstMethod1(int n, ref string method)
        {
            try
            {
                Xraw.GetInstMethod(n, ref method); 
            }
            catch (System.Exception e1)
            {
                m_eException = e1;          
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); if (flagError != 0) { Xraw.GetErrorCode(ref result); }
            return result;                           
        }
        public int GetInstMethod2(int n, ref string method)
        {

            try
            {
                Xraw.GetInstMethod(n, ref method); 
            }
            catch (System.Exception e1)
            {
                m_eException = e1; 
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); if (flagError != 0) { Xraw.GetErrorCode(ref result); }
            return result;                               
        }
        public int GetInstMethod3(int n, ref string method)
        {
            try
            {
                Xraw.GetInstMethod(n, ref method);
            }
            catch (System.Exception e1)
            {
                m_eException = e1;
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError);
            if (flagError != 0) { Xraw.GetErrorCode(ref result); }
            return result;                        
        }
        public int GetInstMethod4(int n, ref string method)
        {
            try
            {
                Xraw.GetInstMethod(n, ref method); 
            }
            catch (System.Exception e1)
            {
                m_eException = e1;  
                return FAIL;
            }
            int flagError = 0; int result = 1;
            Xraw.IsError(ref flagError); 
            if (flagError != 0) { Xraw.GetErrorCode(ref result); }
            return result;                     
        }
        /// <summary>
        /// Same unpacking as GetLabelData2, but the final error check goes through xraw3 and treats
        /// only a positive flag as an error. The overloads differ only in parameter types.
        /// </summary>
        public int GetLabelData(
            int nScanNum,
            ref int nArrayLength,
            ref List<double> listMass,
            ref List<double> listIntensity,
            ref List<double> listResolution,
            ref List<double> listBaseLine,
            ref List<double> listNoise,
            ref List<double> listCharge,
            ref List<byte> listFlagsSaturated,
            ref List<byte> listFlagsFragmented,
            ref List<byte> listFlagsMerged,
            ref List<byte> listFlagsException,
            ref List<byte> listFlagsReference,
            ref List<byte> listFlagsModified)
        {
            MSFileReaderLib.IXRawfile3 xraw3 = Xraw as MSFileReaderLib.IXRawfile3;
            Object cLabels = null; Object cFlags = null;

            try
            {
                xraw3.GetLabelData(ref cLabels, ref cFlags, ref nScanNum); 
            }
            catch (System.Exception e1)
            {
                m_eException = e1; 
                return FAIL;
            }
            if (cLabels == null) { return FAIL; }
            double[,] _Labels = (double[,])cLabels; 
            byte[,] _Flags = (byte[,])cFlags;
            nArrayLength = _Labels.GetLength(1);
            for (int i = 0; i < nArrayLength; i++)
            {
                listMass.Add(_Labels[0, i]);
                listIntensity.Add(_Labels[1, i]);
                listResolution.Add(_Labels[2, i]);
                listBaseLine.Add(_Labels[3, i]);
                listNoise.Add(_Labels[4, i]);
                listCharge.Add(_Labels[5, i]);
            }
            int nArrayLength2 = _Flags.GetLength(1);
            for (int i = 0; i < nArrayLength2; i++)
            {
                listFlagsSaturated.Add(_Flags[0, i]);
                listFlagsFragmented.Add(_Flags[1, i]);
                listFlagsMerged.Add(_Flags[2, i]);
                listFlagsException.Add(_Flags[3, i]);
                listFlagsReference.Add(_Flags[4, i]);
                listFlagsModified.Add(_Flags[5, i]);
            }
            // flagError starts at -1, so if IsError writes nothing, the test stays false and
            // result stays 1.
            int flagError = -1; int result = 1;
            xraw3.IsError(ref flagError);
            if (flagError > 0)
            {
                xraw3.GetErrorCode(ref result);
            }
            return result;                
        }
        /// <summary>
        /// Overload that takes the centroid switch as an int instead of a bool and calls the reader
        /// through IXRawfile4, without the lock; that int/bool parameter is what separates it from
        /// the other GetMassListFromScanNum2.
        /// </summary>
        public int GetMassListFromScanNum2(int nScanNumber, string sUserFilter, int nThresholdType, int nThresholdValue, int nMaxNumPeaks, int nCentroidScanData, ref double dCentroidWidth,
            ref List<strMassList> listMassList, ref int nArraySize)
        {
            IXRawfile4 xraw4 = Xraw as IXRawfile4;
            // Holders of the private cvarMarshaledVariant type, used only by this method, give the
            // reader fields to fill with the point and flag arrays.
            cvarMarshaledVariant cvarMassList = new cvarMarshaledVariant();
            cvarMarshaledVariant cvarPeakFlags = new cvarMarshaledVariant();
            try
            {
                xraw4.GetMassListFromScanNum(ref nScanNumber, sUserFilter, nThresholdType, nThresholdValue, nMaxNumPeaks, nCentroidScanData,
                    ref dCentroidWidth, ref cvarMassList.varData, ref cvarPeakFlags.varData, ref nArraySize);
            }
            catch (System.Exception e1)
            {
                m_eException = e1;
                return FAIL;
            }
            int flagError = -1; 
            int result = 1;
            xraw4.IsError(ref flagError);
            // Only a positive flag counts as an error here, as in the other IXRawfile4 calls.
            if (flagError > 0)
            {
                xraw4.GetErrorCode(ref result);
                return result;
            }
            if (nArraySize < 1)
                return FAIL;
            // Row 0 is mass and row 1 intensity; one strMassList is appended per point up to
            // nArraySize.
            double[,] Scan = (double[,])cvarMassList.varData;
            for (Int64 i = 0; i < nArraySize; i++)
            {
                strMassList strML = new strMassList();
                System.Double dMass = Scan[0, i];
                System.Double dInt = Scan[1, i];
                strML.dMass = dMass;
                strML.dInt = dInt;
                listMassList.Add(strML);
            }
            // The flag and result are reset before the second check, so values from the first
            // check cannot carry into it.
            flagError = -1;
            result = 1;
            xraw4.IsError(ref flagError);
            if (flagError > 0)
            {
                xraw4.GetErrorCode(ref result);
            }
            return result;                                  
        }
        /// <summary>
        /// Overload distinguished from the bool version by its ref int nUniformTime; int and Int32,
        /// and double and Double, are the same types. The raw int comes back unchanged, and the
        /// reader is reached through IXRawfile4 without the lock.
        /// </summary>
        public int GetScanHeaderInfoForScanNum(int nScanNumber, ref int n_NumPackets, ref double d_StartTime, ref double d_LowMass, ref double d_HighMass, ref double d_TIC,
            ref double d_BasePeakMZ, ref double d_BasePeakIntensity, ref int n_NumberChannels, ref int nUniformTime, ref double d_Frequency)
        {
            IXRawfile4 xraw4 = Xraw as IXRawfile4;
            try
            {
                xraw4.GetScanHeaderInfoForScanNum(nScanNumber, ref n_NumPackets, ref d_StartTime, ref d_LowMass, ref d_HighMass, ref d_TIC, ref d_BasePeakMZ,
                    ref d_BasePeakIntensity, ref n_NumberChannels, ref nUniformTime, ref d_Frequency);
            }
            catch (System.Exception e1)
            {
                m_eException = e1;          return FAIL;
            }
            int flagError = -1;
            int result = 1;
            xraw4.IsError(ref flagError);
            if (flagError > 0)
            {
                xraw4.GetErrorCode(ref result);
            }
            return result;                          
        }
        /// <summary>
        /// Holder giving the reader a field to fill by ref with the mass-list array; each call
        /// creates its own instance.
        /// </summary>
        public class cvarMassList
        {
            [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_VARIANT)]
            public Object varMassList;
        }
        /// <summary>
        /// Holder for the peak-flag variant, created fresh for each call, like the other holders.
        /// </summary>
        public class cvarPeakFlags
        {
            [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_VARIANT)]
            public object varPeakFlags;
        }
        /// <summary>
        /// Holder that receives the chromatogram array in GetChroData.
        /// </summary>
        public class cvarChroData
        {
            [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_VARIANT)]
            public Object varChroData;
        }
        /// <summary>
        /// Holder that receives the filter string array in GetFilters2.
        /// </summary>
        public class cvarFilters
        {
            [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_VARIANT)]
            public Object varFilters;
        }
        public class cvarLabels
        {
            [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_VARIANT)]
            public Object varLabels;
        }
        /// <summary>
        /// BStr holder for a scan filter string, which starts as null in each new instance.
        /// </summary>
        public class s_FilterString
        {
            [MarshalAs(UnmanagedType.BStr)]
            public string s_ScanFilter;
        }
        /// <summary>
        /// BStr holder for sequence-row user text.
        /// </summary>
        public class s_UserTextString
        {
            [MarshalAs(UnmanagedType.BStr)]
            public string s_UserText;
        }
        public class cChroList
        {
            public double dTime;
            public double dInt;
        }
        /// <summary>
        /// Sealed holder, private to this class, used by the IXRawfile4 mass-list overload.
        /// </summary>
        sealed class cvarMarshaledVariant
        {
            [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_VARIANT)]
            internal object varData;
        }
        /// <summary>
        /// One point of a mass list: dMass and dInt are copied from rows 0 and 1 of the reader's
        /// array.
        /// </summary>
        public struct strMassList
        {
            public double dMass;
            public double dInt;
        }
        /// <summary>
        /// Low and high mass of one column of the segmented range array, copied from rows 0 and 1.
        /// </summary>
        public struct strMassRannge
        {
            public double dLowMass;
            public double dHighMass;
        }
        /// <summary>
        /// One chromatogram point: dTime and dInt are copied from rows 0 and 1 of the chromatogram
        /// array.
        /// </summary>
        public struct strChroList
        {
            public double dTime;
            public double dInt;
        }
    }
}
