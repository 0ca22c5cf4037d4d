namespace XDKDotNet.OT
{
    using System;
	using System.Collections.Generic;
    using System.Linq;

	using MSFileReaderLib;

	/// <summary>
	/// class to allow programatic access to Thermo Fisher .Raw files reading
	/// </summary>
    public class XRawDotNet
    {
        /// <summary>
        /// Public initialized IXRawfile4 file object, to allow
        /// calling external functions from the MSFileReader 
        /// </summary>
        public MSFileReaderLib.IXRawfile4 Xraw2 = new MSFileReaderLib.MSFileReader_XRawfile();

        /// <summary>
        /// Public object to store exception information
        /// so calling external code can get at exception information
        /// </summary>
        public Exception m_eException;

        /// <summary>
        /// Flag to determine if the current .raw file is closed, or still open.
        /// </summary>
        public bool b_FlagFileIsOpen;

        /// <summary>
        /// Variables used by the MSFileReaderLib library, and its
        /// functions
        /// </summary>
        public const int FAIL = -1, SUCCESS = 1, CANCELED = 0;

        #region Functions

        // Function to return the last error/exception thrown
        // Used by calling code to determine the error message
        /// <summary>
        /// Method to return the exception as a string, so that
        /// calling code can decipher the error
        /// </summary>
        /// <returns></returns>
        public string GetException()
        {
            // m_eException is only written in catch blocks and never cleared. This returns the
            // most recent caught exception, which may come from an earlier call than the last one.
            // Before anything is stored, Convert.ToString of null yields an empty string instead
            // of throwing.
            return Convert.ToString(this.m_eException);
        }

        /// <summary>
        /// Method to open up a Thermo Fisher .raw file 
        /// to get access to its information
        /// </summary>
        /// <param name="sFileName"></param>
        /// <returns></returns>
        public int Open(string sFileName)
        {
            // Open the raw file
            string sName;
            try
            {
                // Trim whitespaces
                sName = sFileName.Trim();
                // Trim throws NullReferenceException on a null name. The catch turns that into
                // FAIL with the exception stored.
                this.Xraw2.Open(sName);
                // The open flag is set as soon as the library's Open returns, before IsError is
                // checked. If Open throws, the flag keeps its earlier value.
                this.b_FlagFileIsOpen = true;
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // make certain an error didn't occurr
            int nIsError = 0;
            
            // not error'd for the non error output
            int nErrorCode = SUCCESS;

            // Get any error codes
            this.Xraw2.IsError(ref nIsError);

            if (nIsError > 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
                // A reported error clears the flag even though the library's Open returned
                // normally.
                this.b_FlagFileIsOpen = false;
            }

            // Returns SUCCESS (1) when no error is flagged. Otherwise it returns whatever
            // GetErrorCode reports, which need not equal FAIL.
            return nErrorCode;
        }

        /// <summary>
        /// Method to close the Thermo Fisher .Raw file
        /// </summary>
        public int Close()
        {
            // Close the raw file
            try
            {
                this.Xraw2.Close();
                // The flag is cleared only after Close returns. If Close throws, b_FlagFileIsOpen
                // keeps its previous value and FAIL is returned.
                this.b_FlagFileIsOpen = false;
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }
            // Close never queries IsError. It returns SUCCESS whenever the call does not throw.
            return SUCCESS;
        }

        /// <summary>
        /// Method to Select the Instrument to use, and its available controller
        /// </summary>
        /// <param name="nInstNum"></param>
        /// <param name="nControllerNum"></param>
        /// <returns></returns>
        public int SetCurrentController(int nInstNum, int nControllerNum)
        {
            // Select the controller
            try
            {
                this.Xraw2.SetCurrentController(nInstNum, nControllerNum);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure, so store the signal
            int nIsError = 0;

            // assume success, so store it
            int nErrorCode = SUCCESS;

            // we've at this point assumed success
            // make certain success
            this.Xraw2.IsError(ref nIsError);

            // error & find out
            if (nIsError > 0)
            {
                // As in Open, only a positive IsError value leads to GetErrorCode.
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            return nErrorCode;
        }

        /// <summary>
        /// Method to get the Last Spectrum number from the .raw file
        /// This is often times the total length of the scan time,
        /// or used to iterate the entire .raw file in conjunction 
        /// with the GetFirstSpectrumNumber
        /// </summary>
        /// <returns></returns>
        public int GetLastSpectrumNumber(ref int nLastScanNum)
        {
            // Determine last scan number
            try
            {
                this.Xraw2.GetLastSpectrumNumber(ref nLastScanNum);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure, so store the signal
            int nIsError = 0;

            // assume success, so store it
            int nErrorCode = SUCCESS;

            // we've at this point assumed success
            // make certain success
            this.Xraw2.IsError(ref nIsError);

            // error & find out
            if (nIsError > 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            return nErrorCode;
        }

        /// <summary>
        /// Method to get the First spectrum number in a .raw file,
        /// used to iterate the .raw file in conjunction with the
        /// GetLastSpectrumNumber function
        /// </summary>
        /// <param name="nFirstScanNum"></param>
        /// <returns></returns>
        public int GetFirstSpectrumNumber(ref int nFirstScanNum)
        {
            // Determine first scan number
            try
            {
                this.Xraw2.GetFirstSpectrumNumber(ref nFirstScanNum);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure, so store the signal
            int nIsError = 0;

            // assume success, so store it
            int nErrorCode = SUCCESS;

            // we've at this point assumed success
            // make certain success
            this.Xraw2.IsError(ref nIsError);

            // error & find out
            if (nIsError != 0)
            {
                // Any nonzero IsError value counts as an error here.
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            return nErrorCode;
        }

        /// <summary>
        /// Method to obtain the number of spectra for the .raw file that was opened
        /// </summary>
        /// <param name="nNumberOfSpectra"></param>
        /// <returns></returns>
        public int GetNumberSpectra(ref int nNumberOfSpectra)
        {
            // Determine number of MS1 (spectra) scans
            try
            {
                this.Xraw2.GetNumSpectra(ref nNumberOfSpectra);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure before returning
            int nIsError = 0;

            // assume success, so we return it
            int nErrorCode = SUCCESS;
            // see if we had failure
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            return nErrorCode;
        }

        /// <summary>
        /// Method to get the start time of the scan
        /// from the .raw file that was opened
        /// </summary>
        /// <param name="dStartTime"></param>
        /// <returns></returns>
        public int GetStartTime(ref double dStartTime)
        {
            // Determine start time
            try
            {
                this.Xraw2.GetStartTime(ref dStartTime);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure before returning
            int nIsError = 0;

            // assume success, so we return it
            int nErrorCode = SUCCESS;

            // see if we had a failure
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            return nErrorCode;
        }

        /// <summary>
        /// Method to obtain the end time of the scan
        /// from the .raw file object that was opened
        /// </summary>
        /// <param name="dEndTime"></param>
        /// <returns></returns>
        public int GetEndTime(ref double dEndTime)
        {
            // Determine end time
            try
            {
                this.Xraw2.GetEndTime(ref dEndTime);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure before returning
            int nIsError = 0;

            // assume success, so we return it
            int nErrorCode = SUCCESS;
            // see if we had a failure
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }
            return nErrorCode;
        }

        /// <summary>
        /// Method to get the RT from a specific scan
        /// </summary>
        /// <param name="n_ScanNumber"></param>
        /// <param name="d_RT"></param>
        /// <returns></returns>
        public int RTFromScanNum(int n_ScanNumber, ref double d_RT)
        {
            // Get scan Retention Time from scan number
            try
            {
                this.Xraw2.RTFromScanNum(n_ScanNumber, ref d_RT);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume the failure for the return
            int nIsError = 0;

            // assume success, so we return it
            int nErrorCode = SUCCESS;
            // see if we had failure
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            return nErrorCode;
        }

        /// <summary>
        /// Method to get the scan number from a specified Retention Time
        /// </summary>
        /// <param name="d_RT"></param>
        /// <param name="n_ScanNumber"></param>
        /// <returns></returns>
        public int ScanNumFromRT(double d_RT, ref int n_ScanNumber)
        {
            // Get scan number from scan Rentention Time
            try
            {
                this.Xraw2.ScanNumFromRT(d_RT, ref n_ScanNumber);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            int nIsError = 0;
            int nErrorCode = SUCCESS;
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            return nErrorCode;
        }

        /// <summary>
        /// variant object to store data passed from the
        /// working external library, that we don't have
        /// inside our local code
        /// the MarshalAs assigns it the user type to allow
        /// external code to modify it as needed
        /// </summary>
        public class cvarMassList
        {
            /// <summary>
            /// The field is declared as a SAFEARRAY of VARIANTs. Methods pass it by ref to the
            /// library and read the returned array back out of it.
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_VARIANT)]
            public object varMassList;
        }

        // structure to hold the data mass and intensity
        // values from the RawFileReader Library
        public struct strMassList
        {
            /// <summary>
            /// dMass is filled from row 0 and dInt from row 1 of the library's two-row array. As a
            /// struct, each value added to a list is a copy, so a loop can reuse one local without
            /// changing earlier entries.
            /// </summary>
            public double dMass;
            public double dInt;
        }

        // structure to hold the low and high mass
        // values of a segment from the RawFileReader Library
        public struct strMassRannge
        {
            /// <summary>
            /// dLowMass comes from row 0 and dHighMass from row 1 of the segmented mass range
            /// array.
            /// </summary>
            public double dLowMass;
            public double dHighMass;
        }

        /// <summary>
        /// method to obtain a mass list for reading, such as a Mass Spec
        /// </summary>
        /// <param name="nScanNumber"></param>
        /// <param name="sUserFilter"></param>
        /// <param name="nThresholdType"></param>
        /// <param name="nThresholdValue"></param>
        /// <param name="nMaxNumPeaks"></param>
        /// <param name="bCentroidScanData"></param>
        /// <param name="dCentroidWidth"></param>
        /// <param name="objMassList"></param>
        /// <param name="objPeaks"></param>
        /// <param name="nArraySize"></param>
        /// <returns></returns>
        public int GetMassListFromScanNum(int nScanNumber, string sUserFilter, int nThresholdType, int nThresholdValue, int nMaxNumPeaks, bool bCentroidScanData, ref double dCentroidWidth, ref object objMassList, ref object objPeaks, ref int nArraySize)
        {
            // bool here doesn't work, so I've converted it to an int for
            // smooth exchange
            int nCentroid = (bCentroidScanData ? 1 : 0);

            // Get MS1 scan mass list (spectral peak list)
            try
            {
                // nScanNumber is passed by ref to the library, but this method takes it by value.
                // Any adjustment the library makes to the scan number never reaches the caller.
                this.Xraw2.GetMassListFromScanNum(ref nScanNumber, sUserFilter, nThresholdType, 
                                                  nThresholdValue, nMaxNumPeaks, nCentroid, 
                                                  ref dCentroidWidth, ref objMassList, ref objPeaks, ref nArraySize);

                // set the value back properly after function call, allowing
                // calling code to see if true or false
                bCentroidScanData = (nCentroid == 1);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure
            int nIsError = 0;

            // assume success, so store that signal accordingly
            int nErrorCode = SUCCESS;

            // determine if an error has occurred
            this.Xraw2.IsError(ref nIsError);

            // Only a positive IsError value counts as an error here. The list-filling variants
            // below treat any nonzero value as an error.
            if (nIsError > 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
                return nErrorCode;
            }

            // see if we got something, if not we failed
            if (nArraySize < 1)
            {
                // The arrays go back to the caller as-is in objMassList and objPeaks. A size below
                // 1 still gives FAIL even when the library raised no error.
                return FAIL;
            }

            // No library call runs between the first IsError query and this one, only the size
            // test. So this second query gets the state the first one already cleared.
            nIsError = 0;
            nErrorCode = SUCCESS;
            this.Xraw2.IsError(ref nIsError);

            if (nIsError > 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            return nErrorCode;
        }

        /// <summary>
        /// method to get the mass spectractive information,
        /// without using internal (unknown to managed code)
        /// store required external values
        /// </summary>
        /// <param name="nScanNumber"></param>
        /// <param name="sUserFilter"></param>
        /// <param name="nThresholdType"></param>
        /// <param name="nThresholdValue"></param>
        /// <param name="nMaxNumPeaks"></param>
        /// <param name="bCentroidScanData"></param>
        /// <param name="dCentroidWidth"></param>
        /// <param name="listMassList"></param>
        /// <param name="nArraySize"></param>
        /// <returns></returns>
        public int GetMassListFromScanNum2(int nScanNumber, string sUserFilter, int nThresholdType, int nThresholdValue, int nMaxNumPeaks, bool bCentroidScanData, ref double dCentroidWidth, ref List<strMassList> listMassList, ref int nArraySize)
        {
            // must convert the bool to int for transport - of symmetry in cross-language transactions
            int nCentroid = (bCentroidScanData ? 1 : 0);

            // use our masslist cvars for data returned from the COM library
            cvarMassList cvarMassList = new cvarMassList();
            // Both results are written by the library into holder fields passed by ref. The mass
            // array is read back from cvarMassList.varMassList after the call returns.
            cvarPeakFlags cvarPeakFlags = new cvarPeakFlags();

            // Get MS1 scan mass list (spectral peak list)
            try
            {
                // NOTE: BUG - Must use classes to store COM object data because passing COM objects between various language causes loss of reference so that they can't be read from the *externally referenced function
                this.Xraw2.GetMassListFromScanNum(ref nScanNumber, sUserFilter, nThresholdType, nThresholdValue, 
                                                  nMaxNumPeaks, nCentroid, ref dCentroidWidth, ref cvarMassList.varMassList, 
                                                  ref cvarPeakFlags.varPeakFlags, ref nArraySize);

                // set it back so the calling code can determine if true or false
                bCentroidScanData = (nCentroid == 0 ? false : true);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure flag at this point
            int nIsError = 0;

            // assume success, so store the signal
            int nErrorCode = SUCCESS;

            // determine if an error has occurred
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
                // On a library error, the code from GetErrorCode is returned before the array is
                // cast, so listMassList is left unchanged.
                return nErrorCode;
            }

            // see if we got something, if not we failed
            if (nArraySize < 1)
            {
                // A zero or negative size returns FAIL without reading the array, leaving
                // listMassList unchanged.
                return FAIL;
            }

            // local variable for population of the user list
            strMassList cMassLine = new strMassList();

            // see if we can get the actual values form the internal COM call - populate it now
            double[,] dDataArray = (double[,])cvarMassList.varMassList;

            // loop through the data now and obtain values
            long lArrayIndex;
            // listMassList is only appended to, never cleared, so it must be non-null, and entries
            // from earlier calls stay in front. The cast above the loop and the indexing here are
            // outside the try. A mass array of another type, or one narrower than nArraySize,
            // throws to the caller instead of returning FAIL.
            for (lArrayIndex = 0; lArrayIndex < nArraySize; lArrayIndex++)
            {
                // obtain the data from the array
                double dMass = dDataArray[0, lArrayIndex];
                double dInt = dDataArray[1, lArrayIndex];

                // place it into the object list now for the user library
                cMassLine.dMass = dMass;
                // cMassLine is reused across iterations. List.Add stores a copy of the struct, so
                // earlier entries keep their values.
                cMassLine.dInt = dInt;

                // store it in the user list now, for the user library
                listMassList.Add(cMassLine);
            }

            // assume failure flag at this point
            nIsError = 0;

            // determine if an error has occurred
            this.Xraw2.IsError(ref nIsError);

            // The earlier error path has already returned, so nErrorCode is still SUCCESS here. A
            // clean second check returns SUCCESS, and a flagged one returns the library's code
            // with the list already extended.
            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            // otherwise return success
            return nErrorCode;
        }

        /// <summary>
        /// method to get the mass spectractive information from retention time,
        /// without using internal (unknown to managed code)
        /// store required external values
        /// </summary>
        /// <param name="dRT"></param>
        /// <param name="sUserFilter"></param>
        /// <param name="nThresholdType"></param>
        /// <param name="nThresholdValue"></param>
        /// <param name="nMaxNumPeaks"></param>
        /// <param name="bCentroidScanData"></param>
        /// <param name="dCentroidWidth"></param>
        /// <param name="listMassList"></param>
        /// <param name="nArraySize"></param>
        /// <returns></returns>
        public int GetMassListFromRT(double dRT, string sUserFilter, int nThresholdType, int nThresholdValue, int nMaxNumPeaks, bool bCentroidScanData, ref double dCentroidWidth, ref List<strMassList> listMassList, ref int nArraySize)
        {
            // must convert the bool to int for transport - of symmetry in cross-language transactions
            int nCentroid = (bCentroidScanData ? 1 : 0);

            // use our masslist cvars for data returned from the COM library
            cvarMassList cvarMassList = new cvarMassList();
            // dRT goes to the library by ref, but this method takes it by value, so a time the
            // library adjusts is not returned to the caller.
            cvarPeakFlags cvarPeakFlags = new cvarPeakFlags();

            // Get MS1 scan mass list (spectral peak list)
            try
            {
                // NOTE: BUG - Must use classes to store COM object data because passing COM objects between various language causes loss of reference so that they can't be read from the *externally referenced function
                this.Xraw2.GetMassListFromRT(ref dRT, sUserFilter, nThresholdType, nThresholdValue, nMaxNumPeaks, 
                                                  nCentroid, ref dCentroidWidth, ref cvarMassList.varMassList, ref cvarPeakFlags.varPeakFlags, ref nArraySize);

                // set it back so the calling code can determine if true or false
                bCentroidScanData = (nCentroid == 0 ? false : true);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure at this point
            int nIsError = 0;

            // assume success, so store the signal
            int nErrorCode = SUCCESS;

            // determine if an error has occurred
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
                return nErrorCode;
            }

            // see if we got something, if not we failed
            if (nArraySize < 1)
            {
                // As with the scan-number variant, a size below 1 returns FAIL before any entry is
                // added.
                return FAIL;
            }

            // local variable for population of the user list
            strMassList cMassLine = new strMassList();

            // see if we can get the actual values from the internal COM call - populate it now
            double[,] dDataArray = (double[,])cvarMassList.varMassList;

            // loop through the data now and obtain values
            long lArrayIndex;
            // Same layout as GetMassListFromScanNum2: row 0 masses, row 1 intensities, nArraySize
            // columns, appended to the caller's non-null list, outside the try.
            for (lArrayIndex = 0; lArrayIndex < nArraySize; lArrayIndex++)
            {
                // obtain the data from the array
                double dMass = dDataArray[0, lArrayIndex];
                double dInt = dDataArray[1, lArrayIndex];
                // place it into the object list now for the user library
                cMassLine.dMass = dMass;
                cMassLine.dInt = dInt;

                // store it in the user list now, for the user library
                listMassList.Add(cMassLine);
            }

            // assume failure at this point
            nIsError = 0;
            
            // determine if an error has occurred
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            // if everything was successful, we simply return success state
            return nErrorCode;
        }

        /// <summary>
        /// Method to create a global average data from the .raw file
        /// this is usually required to obtain various data, such as
        /// total mass scanned, total dataset (all scans/spectra) or
        /// background etc.
        /// 
        /// this gets a mass list for a spectrum, centroids if required
        /// and returns the scan number accordingly
        /// 
        /// </summary>
        /// <param name="nFirstAvgScanNumber"></param>
        /// <param name="nLastAvgScanNumber"></param>
        /// <param name="nFirstBkg1ScanNumber"></param>
        /// <param name="nLastBkg1ScanNumber"></param>
        /// <param name="nFirstBkg2ScanNumber"></param>
        /// <param name="nLastBkg2ScanNumber"></param>
        /// <param name="sUserFilter"></param>
        /// <param name="nThresholdType"></param>
        /// <param name="nThresholdValue"></param>
        /// <param name="nMaxNumPeaks"></param>
        /// <param name="bCentroidResult"></param>
        /// <param name="dCentroidWidth"></param>
        /// <param name="listMassList"></param>
        /// <param name="nArraySize"></param>
        /// <returns></returns>
        public int GetAverageMassList(ref int nFirstAvgScanNumber, ref int nLastAvgScanNumber, ref int nFirstBkg1ScanNumber, ref int nLastBkg1ScanNumber, ref int nFirstBkg2ScanNumber, ref int nLastBkg2ScanNumber, string sUserFilter, int nThresholdType, int nThresholdValue, int nMaxNumPeaks, bool bCentroidResult, ref double dCentroidWidth, ref List<strMassList> listMassList, ref int nArraySize)
        {
            // must convert the bool to int for transport - of symmetry in cross-language transactions
            int nCentroid = (bCentroidResult ? 1 : 0);

            // use our masslist cvars for data returned from the COM library
            cvarMassList cvarMassList = new cvarMassList();
            // The six scan bounds are ref on both sides, so any value the library writes back into
            // them reaches the caller.
            cvarPeakFlags cvarPeakFlags = new cvarPeakFlags();

            // Get MS1 spectrum mass list (spectral peak list)
            try
            {
                // NOTE: BUG - Must use classes to store COM object data because passing COM objects between various language causes loss of reference so that they can't be read from the *externally referenced function
                this.Xraw2.GetAverageMassList(ref nFirstAvgScanNumber, ref nLastAvgScanNumber, ref nFirstBkg1ScanNumber, ref nLastBkg1ScanNumber, ref nFirstBkg2ScanNumber, ref nLastBkg2ScanNumber, sUserFilter, nThresholdType, nThresholdValue, nMaxNumPeaks, nCentroid, ref dCentroidWidth, ref cvarMassList.varMassList, ref cvarPeakFlags.varPeakFlags, ref nArraySize);

                // set it back so the calling code can determine if true or false
                bCentroidResult = (nCentroid == 0 ? false : true);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure for process & management state
            int nIsError = 0;

            // assume success, so store the signal in this variable
            int nErrorCode = SUCCESS;

            // determine if an error has occurred, if so set the flags accordingly
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                // get the error code to determine what return the function should
                // give on completion
                this.Xraw2.GetErrorCode(ref nErrorCode);
                return nErrorCode;
            }

            // see if we got something, if not exit
            if (nArraySize < 1)
            {
                // An empty average returns FAIL with listMassList untouched.
                return FAIL;
            }

            // local variable for population of the user list
            strMassList cMassLine = new strMassList();

            // see if we can get the actual values form the internal COM call - populate it now
            double[,] dDataArray = (double[,])cvarMassList.varMassList;

            // loop through the data now and obtain values
            for (long lArrayIndex = 0; lArrayIndex < nArraySize; lArrayIndex++)
            {
                // obtain the data from the array
                double dMass = dDataArray[0, lArrayIndex];
                // Row 0 masses, row 1 intensities; the shape rules are as in
                // GetMassListFromScanNum2.
                double dInt = dDataArray[1, lArrayIndex];

                // place it into the object list now for the user library
                cMassLine.dMass = dMass;
                cMassLine.dInt = dInt;

                // store it in the user list now, for the user library
                listMassList.Add(cMassLine);
            }

            // assume failure for the current data state at this point
            nIsError = 0;

            // determine if an error has occurred
            this.Xraw2.IsError(ref nIsError);

            // if we got an error, determine what it was and return the error code
            // accordingly
            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            // otherwise return the success code
            return nErrorCode;
        }

        // variant object to store data passed from the
        // working external library, that we don't have
        // inside our local code
        // the MarshalAs assigns it the user type to allow
        // external code to modify it as needed
        public class cvarChroData
        {
            /// <summary>
            /// Same holder pattern as cvarMassList. After the call, the chromatogram array is read
            /// from varChroData.
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_VARIANT)]
            public object varChroData;
        }

        // structure to hold the data mass and intensity
        // values from the RawFileReader Library
        public struct strChroList
        {
            /// <summary>
            /// dTime comes from row 0 and dInt from row 1 of the chromatogram array.
            /// </summary>
            public double dTime;
            public double dInt;
        }

        /// <summary>
        /// method to obtain a chromatography list wanted from a .raw instrument
        /// run
        /// </summary>
        /// <param name="nChroType1"></param>
        /// <param name="nChroOperator"></param>
        /// <param name="nChroType2"></param>
        /// <param name="sFilter"></param>
        /// <param name="sMassRange1"></param>
        /// <param name="sMassRange2"></param>
        /// <param name="dDelay"></param>
        /// <param name="dStartTime"></param>
        /// <param name="dEndTime"></param>
        /// <param name="nSmoothingType"></param>
        /// <param name="nSmoothingValue"></param>
        /// <param name="listChroList"></param>
        /// <param name="nArraySize"></param>
        /// <returns></returns>
        public int GetChroData(int nChroType1, int nChroOperator, int nChroType2, string sFilter, string sMassRange1, string sMassRange2, double dDelay, ref double dStartTime, ref double dEndTime, int nSmoothingType, int nSmoothingValue, ref List<strChroList> listChroList, ref int nArraySize)
        {
            // use our masslist cvars for data returned from the COM library
            cvarChroData cvarChroData = new cvarChroData();
            // fake peak flags - just sending dummy stuff
            cvarPeakFlags cvarPeakFlags = new cvarPeakFlags();

            // Get chromatogram data
            try
            {
                // NOTE: BUG - Must use classes to store COM object data because passing COM objects between various language causes loss of reference on the *externally referenced method
                this.Xraw2.GetChroData(nChroType1, nChroOperator, nChroType2, sFilter, sMassRange1, sMassRange2, dDelay, ref dStartTime, ref dEndTime, nSmoothingType, nSmoothingValue, ref cvarChroData.varChroData, ref cvarPeakFlags.varPeakFlags, ref nArraySize);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                // dStartTime and dEndTime are ref here and in the library call. If the call
                // throws, they hold whatever the library had written before that point.
                return FAIL;
            }

            // assume failure
            int nIsError = 0;

            // assume success, so store the signal
            int nErrorCode = SUCCESS;

            // if we got an error, return it to the user
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
                return nErrorCode;
            }

            // see if we got something, if not return FAIL 
            if (nArraySize < 1)
            {
                // An empty chromatogram returns FAIL before the array is cast, so listChroList is
                // unchanged.
                return FAIL;
            }

            // local variable for population of the user list
            strChroList cChroLine = new strChroList();

            // see if we can get the actual values form the internal COM call - populate it now
            double[,] dDataArray = (double[,])cvarChroData.varChroData;

            // loop through the data now and obtain values
            for (long lArrayIndex = 0; lArrayIndex < nArraySize; lArrayIndex++)
            {
                // obtain the data from the array
                double dTime = dDataArray[0, lArrayIndex];
                // Row 0 holds times and row 1 intensities, one column per point. nArraySize
                // columns are read into the caller's list, which must be non-null and is never
                // cleared.
                double dInt = dDataArray[1, lArrayIndex];

                // place it into the object list now for the user library
                cChroLine.dTime = dTime;
                cChroLine.dInt = dInt;

                // store it in the user list now, for the user library
                listChroList.Add(cChroLine);
            }

            // determine if an error occurred in the last process below this point
            nIsError = 0; // assume failue at this point

            // determine if an error has occurred
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
                return nErrorCode;
            }

            // if we get to here and nothing went wrong, we get here and
            // can do nothing about any previous errors
            return nErrorCode;
        }

        /// <summary>
        /// Method to obtain the filters that were used during a chromatography scan
        /// this lets the user attach the correct peaks and determine which ones 
        /// are which
        /// </summary>
        /// <param name="listFiltersList"></param>
        /// <param name="nArraySize"></param>
        /// <returns></returns>
        public int GetFilters2(ref List<String> listFiltersList, ref int nArraySize)
        {
            // variant instance of our filter string so we can start accessing it
            cvarFilters cvarFiltersList = new cvarFilters();

            // Get filters
            try
            {
                // NOTE: BUG - Must use classes to store COM object data because passing COM objects between various language causes loss of reference on the *externally referenced method
                this.Xraw2.GetFilters(ref cvarFiltersList.varFilters, ref nArraySize);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure for the management state
            int nIsError = 0;

            // assume success, so we store the information
            int nErrorCode = SUCCESS;
            // determine if an error has occurred at this point
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
                return nErrorCode;
            }

            // see if we got something, if not get out 
            if (nArraySize < 1)
            {
                // An empty result returns FAIL before the placeholder is added, so the caller's
                // list is left as it was on this path.
                return FAIL;
            }

            // get the data from the data return type, and place it into the filter
            // list accordingly
            string[] dStringArray = (string[])cvarFiltersList.varFilters;

            // DATA WORKAROUND
            // due to peaks being wrong against filter terms
            // loads a placeholder "None" at the front of the list so that it's not deducted from otherwise
            // bogus values - some other app may use this
            // code against the array of strings in some other way and you'd have issues if you did that.
            string sFilterString = "None";
            // The placeholder "None" is always at index 0. Filter k from the library lands at list
            // index k+1. The list grows by one more than the returned array's length, while
            // nArraySize keeps the library's count.
            listFiltersList.Add(sFilterString);

            // put it into the object list now for the user library
            foreach (string s in dStringArray)
            {
                // Every element of the returned array is copied, not just the first nArraySize, so
                // the list length follows the array rather than the reported size.
                listFiltersList.Add(s);
            }

            // assume failure for the management state
            nIsError = 0;

            // determine if an error has occurred at this point
            this.Xraw2.IsError(ref nIsError);
            // On an error found here, the caller's list already holds the placeholder and all
            // copied filters.
            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
                return nErrorCode;
            }

            // otherwise return success
            return nErrorCode;
        }

        // variant object to store data passed from the
        // working external library, that we don't have
        // inside our local code
        // the MarshalAs assigns it the user type to allow
        // external code to modify it as needed
        public class cvarFilters
        {
            /// <summary>
            /// The returned filter array lands in varFilters and is then cast to string[].
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_VARIANT)]
            public object varFilters;
        }

        /// <summary>
        /// Method to accept a managed object for population by the RawFileReader
        /// external library - this replicates the code above but doesn't use
        /// the MarshalAs functionality that the other functions above do
        /// </summary>
        /// <param name="objFiltersList"></param>
        /// <param name="nArraySize"></param>
        /// <returns></returns>
        public int GetFilters(ref object objFiltersList, ref int nArraySize)
        {
            // Get filters
            try
            {
                // The filter array comes back in objFiltersList uncast. The caller must cast it,
                // whereas GetFilters2 copies it into a list and puts "None" in front.
                this.Xraw2.GetFilters(ref objFiltersList, ref nArraySize);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure for the management state
            int nIsError = 0;

            // assume success, we we store the port accordingly
            int nErrorCode = SUCCESS;

            // determine if an error has occurred at this point
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
                return nErrorCode;
            }

            // see if we got something, if not we're done
            if (nArraySize < 1)
            {
                return FAIL;
            }
            // This path runs only when the first check found no error, so nErrorCode is still
            // SUCCESS unless this second query reports one.
            nIsError = 0;
            // determine if an error has occurred at this point
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            // return the success (or failure) state accordingly
            return nErrorCode;
        }

        /// <summary>
        /// Method to obtain the instrument resolution
        /// </summary>
        /// <param name="dResolution"></param>
        /// <returns></returns>
        public int GetMassResolution(ref double dResolution)
        {
            // Get mass resolution
            try
            {
                this.Xraw2.GetMassResolution(ref dResolution);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure for the management state
            int nIsError = 0;

            // assume success, and store the response accordingly
            int nErrorCode = SUCCESS;

            // determine if an error has occurred at this point
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            // return the success (or failure) state accordingly
            return nErrorCode;
        }

        /// <summary>
        /// variant object to communicate with the external RawFileReader
        /// library - we use the MarshalAs to specifically label and assign
        /// it's type, which allows use to modify it on the user side
        /// </summary>
        public class s_FilterString
        {
            /// <summary>
            /// The field is declared as a BStr so that the library's string output can be written
            /// into it by ref.
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            public string s_ScanFilter;
        }

        /// <summary>
        /// this gets the mass spec filter for a specific scan information
        /// it can be called iteratively, with the total # of scans obtained
        /// through the GetLastSpectrumNumber function for use with the
        /// total length of the RawFile.
        /// </summary>
        /// <param name="nScanNumber"></param>
        /// <param name="s_ScanFilter"></param>
        /// <returns></returns>
        public int GetFilterForScanNum(int nScanNumber, ref string s_ScanFilter)
        {
            s_FilterString FilterString;

            // Get scan filter
            try
            {
                FilterString = new s_FilterString();
                // The BStr result is written into the holder's field and then copied out.
                // s_ScanFilter is assigned only when the call returns normally, so on FAIL it
                // keeps the caller's value.
                this.Xraw2.GetFilterForScanNum(nScanNumber, ref FilterString.s_ScanFilter);
                s_ScanFilter = FilterString.s_ScanFilter;
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure for the managemented state
            int nIsError = 0;

            // assume success, so store the values accordingly
            int nErrorCode = SUCCESS;

            // determine if an error has occurred at this point
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            // return success or failure state accordingly
            return nErrorCode;
        }

        /// <summary>
        /// Method to obtain the spec filter from a Retention Time RT
        /// </summary>
        /// <param name="d_RT"></param>
        /// <param name="s_ScanFilter"></param>
        /// <returns></returns>
        public int GetFilterForScanRT(double d_RT, ref string s_ScanFilter)
        {
            s_FilterString FilterString;

            // Get scan filter
            try
            {
                FilterString = new s_FilterString();
                // As in GetFilterForScanNum, s_ScanFilter changes only if the library call returns
                // without throwing.
                this.Xraw2.GetFilterForScanRT(d_RT, ref FilterString.s_ScanFilter);
                s_ScanFilter = FilterString.s_ScanFilter;
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume the failure state for the functions management of
            // the wrapper 
            int nIsError = 0;

            // assume success, so we store the response accordingly
            int nErrorCode = SUCCESS;

            // determine if an error has occurred at this point
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            // return success or failure depending on the calling of the
            // function, and the outcome at this point
            return nErrorCode;
        }

        /// <summary>
        /// method to get the scan header Information from the spec 
        /// machine.  This contains the various levels of interest
        /// like intensity etc
        /// </summary>
        /// <param name="nScanNumber"></param>
        /// <param name="n_NumPackets"></param>
        /// <param name="d_StartTime"></param>
        /// <param name="d_LowMass"></param>
        /// <param name="d_HighMass"></param>
        /// <param name="d_TIC"></param>
        /// <param name="d_BasePeakMZ"></param>
        /// <param name="d_BasePeakIntensity"></param>
        /// <param name="n_NumberChannels"></param>
        /// <param name="b_UniformTime"></param>
        /// <param name="d_Frequency"></param>
        /// <returns></returns>
        public int GetScanHeaderInfoForScanNum(int nScanNumber, ref int n_NumPackets, ref double d_StartTime, ref double d_LowMass, ref double d_HighMass, ref double d_TIC, ref double d_BasePeakMZ, ref double d_BasePeakIntensity, ref int n_NumberChannels, ref bool b_UniformTime, ref double d_Frequency)
        {
            // we have to use ints, because the conversion of bool is causing cross-platform issues
            int nUniformTime = (b_UniformTime ? 1 : 0);

            // Get scan header info
            try
            {
                // nUniformTime carries the caller's flag in as 1 or 0 and is read back after the
                // call. Any nonzero value that comes back becomes true. Since b_UniformTime is
                // ref, the caller sees the result; if the call throws, b_UniformTime keeps its
                // input value.
                this.Xraw2.GetScanHeaderInfoForScanNum(nScanNumber, ref n_NumPackets, ref d_StartTime, ref d_LowMass, ref d_HighMass, ref d_TIC, ref d_BasePeakMZ, ref d_BasePeakIntensity, ref n_NumberChannels, ref nUniformTime, ref d_Frequency);
                // switch the bool off accordingly
                b_UniformTime = (nUniformTime == 0 ? false : true);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure at the start of the function, for
            // rollback management
            int nIsError = 0;

            // assume success, so we store the response accordingly
            int nErrorCode = SUCCESS;

            // determine if an error has occurred at this point
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            // return success or failure state depending on what happened above
            // in the management code
            return nErrorCode;
        }

        /// <summary>
        /// variant object to store the label data retrieved from
        /// the external library
        /// </summary>
        public class cvarLabels
        {
            /// <summary>
            /// Holder with the same SAFEARRAY declaration as cvarMassList, intended for label
            /// arrays.
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_VARIANT)]
            public object varLabels;
        }

        // variant object to store data passed from the
        // working external library, that we don't have
        // inside our local code
        // the MarshalAs assigns it the user type to allow
        // external code to modify it as needed
        /// <summary>
        /// variant object to store the peak flags retrieved from
        /// the external library
        /// </summary>
        public class cvarPeakFlags
        {
            /// <summary>
            /// Peak flags land in varPeakFlags. GetSegmentedScanFromSegmentData reads them back as
            /// a byte[].
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_VARIANT)]
            public object varPeakFlags;
        }

        /// <summary>
        /// Method to get the label data for a scan
        /// </summary>
        /// <param name="cLabels"></param>
        /// <param name="cFlags"></param>
        /// <param name="nScanNum"></param>
        /// <returns></returns>
        public int GetLabelData(ref object cLabels, ref object cFlags, ref int nScanNum)
        {
            // The assignment compiles without a cast because IXRawfile4 derives from IXRawfile3.
            // ScanMSLabels is the same reader object as Xraw2, not a new one.
            MSFileReaderLib.IXRawfile3 ScanMSLabels = this.Xraw2;

            // Labels
            try
            {
                // cLabels, cFlags and nScanNum are passed straight through. The caller must cast
                // the returned arrays itself, as GetLabelData2 does.
                ScanMSLabels.GetLabelData(ref cLabels, ref cFlags, ref nScanNum);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            int nIsError = 0;

            int nErrorCode = SUCCESS;
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            return nErrorCode;
        }

        public int GetLabelData2(int nScanNum, ref int nArrayLength, ref List<double> listMass, ref List<double> listIntensity,
                                 ref List<double> listResolution, ref List<double> listBaseLine, ref List<double> listNoise, ref List<double> listCharge,
                                 ref List<byte> listFlagsSaturated, ref List<byte> listFlagsFragmented, ref List<byte> listFlagsMerged,
                                 ref List<byte> listFlagsException, ref List<byte> listFlagsReference, ref List<byte> listFlagsModified)
        {
            IXRawfile3 ScanMSLabels = this.Xraw2;

            object cLabels = null;
            // Both outputs start as null, so a call that leaves cLabels unset is caught by the
            // null test below. cFlags has no such test: if it stays null, its cast succeeds but
            // GetLength throws NullReferenceException outside the try.
            object cFlags = null;

            // Labels
            try
            {
                ScanMSLabels.GetLabelData(ref cLabels, ref cFlags, ref nScanNum);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // no label data for the scan, or the call failed
            if (cLabels == null)
            {
                return FAIL;
            }

            // cast the labels to array parsable format
            double[,] dLabelMem = (double[,])cLabels;

            // cast the flags to an array format
            byte[,] byteLabelMem = (byte[,])cFlags;

            // the 2nd dimension holds the number of labels
            nArrayLength = dLabelMem.GetLength(1);

            // populate the lists with the label values for the user code
            for (int nIndexCounter = 0; nIndexCounter < nArrayLength; nIndexCounter++)
            {
                // nArrayLength is overwritten from the label array's second dimension, so any
                // value the caller passed in is ignored. Rows 0 to 5 are read as mass, intensity,
                // resolution, baseline, noise and charge. The array needs at least six rows, or
                // the indexer throws to the caller.
                listMass.Add(dLabelMem[0, nIndexCounter]);
                listIntensity.Add(dLabelMem[1, nIndexCounter]);
                listResolution.Add(dLabelMem[2, nIndexCounter]);
                listBaseLine.Add(dLabelMem[3, nIndexCounter]);
                listNoise.Add(dLabelMem[4, nIndexCounter]);
                listCharge.Add(dLabelMem[5, nIndexCounter]);
            }

            // determine dims
            int nDimensions2 = byteLabelMem.GetLength(1);
            // populate the lists with the peak flags
            for (int i = 0; i < nDimensions2; i++)
            {
                // Flag rows 0 to 5 go to the saturated, fragmented, merged, exception, reference
                // and modified lists, in that order. The flag column count is taken separately
                // from the label count, so the flag lists can differ in length from the label
                // lists.
                listFlagsSaturated.Add(byteLabelMem[0, i]);
                listFlagsFragmented.Add(byteLabelMem[1, i]);
                listFlagsMerged.Add(byteLabelMem[2, i]);
                listFlagsException.Add(byteLabelMem[3, i]);
                listFlagsReference.Add(byteLabelMem[4, i]);
                listFlagsModified.Add(byteLabelMem[5, i]);
            }

            // Unlike most readers, this one copies the data before asking IsError. A library error
            // therefore still leaves the caller's lists filled with whatever the arrays held.
            int nIsError = 0;

            int nErrorCode = SUCCESS;
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            return nErrorCode;
        }

        /// <summary>
        /// method to get the segmented scan from segment data
        /// all in one call and set of output control variables
        /// </summary>
        /// <param name="nScanNum"></param>
        /// <param name="s_ScanFilter"></param>
        /// <param name="nIntensityCutOffType"></param>
        /// <param name="nIntensityCutOffValue"></param>
        /// <param name="nMaxNumberOfPeaks"></param>
        /// <param name="bCentroidResult"></param>
        /// <param name="dCentroidPeakWidth"></param>
        /// <param name="listMassList"></param>
        /// <param name="listFlagList"></param>
        /// <param name="nArraySize"></param>
        /// <param name="listSegments"></param>
        /// <param name="nNumberOfSegments"></param>
        /// <param name="listLowHighMassRange"></param>
        /// <returns></returns>
        public int GetSegmentedScanFromSegmentData(ref int nScanNum, string s_ScanFilter, int nIntensityCutOffType, int nIntensityCutOffValue, int nMaxNumberOfPeaks, bool bCentroidResult, ref double dCentroidPeakWidth, ref List<strMassList> listMassList, ref List<byte> listFlagList, ref int nArraySize, ref List<int> listSegments, ref int nNumberOfSegments, ref List<strMassRannge> listLowHighMassRange)
        {
            // get inheritence of external class object here
            IXRawfile3 cInstrument = this.Xraw2;

            // we have to convert the bing bool back to int to get it to populate properly
            int nCentroidResult = (bCentroidResult ? 1 : 0);

            // we use the cvar MassList object to recieve the massive serialized data return
            // value from the external call
            cvarMassList cvarMassList = new cvarMassList();

            // we use the flags object here to get an external data return that serializes
            // across the boundary of interest, copy it back into the user data
            cvarPeakFlags cvarPeakFlags = new cvarPeakFlags();

            // create a table for segmented data
            object objSegmentsTable = new object();
            // create a table for the Segmented Mass Range
            object objSegmentedMassRange = new object();

            // objSegmentsTable and objSegmentedMassRange start as plain objects, and the call is
            // expected to replace them. If either one comes back unreplaced, its int[] or
            // double[,] cast further down throws InvalidCastException outside the try.
            try
            {
                // fill the cvarMassList with the values
                cInstrument.GetSegmentedMassListFromScanNum(ref nScanNum, s_ScanFilter, nIntensityCutOffType, nIntensityCutOffValue, nMaxNumberOfPeaks, nCentroidResult, ref dCentroidPeakWidth, ref cvarMassList.varMassList, ref cvarPeakFlags.varPeakFlags, ref nArraySize, ref objSegmentsTable, ref nNumberOfSegments, ref objSegmentedMassRange);

                // set it back so the calling code can determine if true or false
                bCentroidResult = (nCentroidResult == 0 ? false : true);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // the call failed and returned no mass list
            if (cvarMassList.varMassList == null)
            {
                // This reader tests for a null mass list instead of calling IsError first. IsError
                // is consulted only after the mass list, flags, segments and ranges have all been
                // copied. So a library error can still return its code with the caller's lists
                // already extended.
                return FAIL;
            }

            // copy the data from the boxed value types into the local list accordingly
            // retrieve the mass spec data from the
            // MSFileReader data returned within return variant  
            double[,] dDataArray = (double[,])cvarMassList.varMassList;

            // convert the values into the data for the user
            for (long lArrayIndex = 0; lArrayIndex < nArraySize; lArrayIndex++)
            {
                // structure of data to pass to the usuer (array index)
                strMassList cMassLine = new strMassList();

                // convert the double in the user variable, to the
                // value returned to the user
                double dMass = dDataArray[0, lArrayIndex];
                // Row 0 of the returned array holds masses and row 1 intensities, one column per
                // peak. nArraySize columns are read, so the array must be at least that wide or
                // the indexer throws to the caller.
                double dInt = dDataArray[1, lArrayIndex];

                // store the value up into the user managed library here
                cMassLine.dMass = dMass;
                cMassLine.dInt = dInt;

                // store it in the user managed library as well
                listMassList.Add(cMassLine);
            }

            // retrieve the mass spec data from the
            // MSFileReader data returned within return variant  
            // see if we got flag data though, and get it
            if (cvarPeakFlags.varPeakFlags != null)
            {
                // Peak flags come back as a one-dimensional byte array, unlike the two-row mass
                // array. The first nArraySize entries are read. A shorter array makes the indexer
                // throw IndexOutOfRangeException, and because this code is outside the try, that
                // exception goes to the caller instead of becoming FAIL.
                byte[] bFlagArray = (byte[])cvarPeakFlags.varPeakFlags;
                // Flags are appended after whatever the caller's list already holds. Only the
                // branch for a null flag array empties listFlagList. So after a call, the list
                // holds either old entries plus new flags, or nothing at all.
                for (int i = 0; i < nArraySize; i++)
                {
                    // Each flag byte goes through a double and back. Every byte value is exact in
                    // a double, so it reaches listFlagList unchanged: 4 becomes 4.0 and then 4
                    // again.
                    double dFlag = (double)bFlagArray[i];

                    // assign the data out to the user managed library
                    listFlagList.Add((byte)dFlag);
                }
            }
            else
            {
                // clear the list of any existing data
                listFlagList.Clear();
            }

            // retrieve the mass spec data from the
            // MSFileReader data returned within return variant  
            int[] dSegmentsTable = (int[])objSegmentsTable;
            // Exactly nNumberOfSegments entries are copied from the segment table. The table must
            // hold at least that many ints, or the indexer throws outside the try. A negative
            // count copies nothing.
            for (long i = 0; i < nNumberOfSegments; i++)
            {
                int dSegment = dSegmentsTable[i];

                // assign up to user 
                listSegments.Add(dSegment);
            }
            // retrieve the mass spec data from the
            // MSFileReader data returned within return variant  
            double[,] dSegmentedMassRange = (double[,])objSegmentedMassRange;
            // The number of ranges comes from the array's second dimension, not from
            // nNumberOfSegments. If the two disagree, listLowHighMassRange and listSegments end up
            // with different lengths. In each column, row 0 is the low mass and row 1 the high
            // mass.
            long dSegmentedMassRangeLength = dSegmentedMassRange.GetLength(1);
            for (int i = 0; i < dSegmentedMassRangeLength; i++)
            {
                // A fresh strMassRannge is built for each range. Both fields are set before Add
                // stores its copy.
                strMassRannge cLineData = new strMassRannge();

                // copy the data back from the boxed values
                cLineData.dLowMass = dSegmentedMassRange[0, i];
                cLineData.dHighMass = dSegmentedMassRange[1, i];

                // add it to list
                listLowHighMassRange.Add(cLineData);
            }

            // assume failure at the get go ...
            int nIsError = 0;

            // assume success ... store it up
            int nErrorCode = SUCCESS;
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            return nErrorCode;
        }

        /// <summary>
        /// method to obtain the instrument event scans for a specific .raw instrument scan
        /// </summary>
        /// <param name="nScanNumber"></param>
        /// <param name="sScanEvent"></param>
        /// <returns></returns>
        public int GetScanEventFromScanNumber(int nScanNumber, ref string sScanEvent)
        {
            IXRawfile3 cInstrument = this.Xraw2;

            // Get scan event (e.g. show the instrument command)
            try
            {
                cInstrument.GetScanEventForScanNum(nScanNumber, ref sScanEvent);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure for management control
            int nIsError = 0;

            // assume success, so store the response accordingly
            int nErrorCode = SUCCESS;

            // determine if an error has occurred
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            // return the status accordingly
            return nErrorCode;
        }

        /// <summary>
        /// varialbe object to store the return type for data from 
        /// the RawFileReader external, and the space to store the
        /// data with a Marshal'ed data value
        /// </summary>
        public class s_UserTextString
        {
            /// <summary>
            /// BStr holder, filled by GetSeqRowUserText before its value is copied to the caller.
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            public string s_UserText;
        }

        /// <summary>
        /// get the sequence row user text from the .raw file that has been loaded
        /// and is open
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="sUserText"></param>
        /// <returns></returns>
        public int GetSeqRowUserText(int nIndex, ref string sUserText)
        {
            IXRawfile3 cInstrument = this.Xraw2;

            // declare a created user text string holder
            s_UserTextString cUserTextString;

            // Get sequence row user text
            try
            {
                // init the object type memory
                cUserTextString = new s_UserTextString();

                // get it externally from the RawFileReader
                cInstrument.GetSeqRowUserText(nIndex, ref cUserTextString.s_UserText);

                // A null string back from the library makes .Length throw NullReferenceException.
                // The catch turns that into FAIL with the exception stored, leaving sUserText as
                // the caller passed it. A zero-length string takes the else branch.
                if (cUserTextString.s_UserText.Length > 0)
                {
                    sUserText = cUserTextString.s_UserText;
                }
                else
                {
                    sUserText = "";
                }
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure from the get (by reference) go
            int nIsError = 0;

            // assume success, so store the value accordingly
            int nErrorCode = SUCCESS;

            // determine if an error has occurred
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            // return status accordingly
            return nErrorCode;
        }

        /// <summary>
        /// similar to those above, use the External RawFileReader to obtain
        /// extra data (often trailer data) for a specific scan number.
        /// </summary>
        /// <param name="nScanNumber"></param>
        /// <param name="listsLabels"></param>
        /// <param name="listsValues"></param>
        /// <param name="nNumberElements"></param>
        /// <returns></returns>
        public int GetTrailerExtraForScanNum2(int nScanNumber, ref List<string> listsLabels, ref List<string> listsValues, ref int nNumberElements)
        {
            IXRawfile3 cInstrument = this.Xraw2;

            // create object for brutal cast type connversion to
            // strings
            object objLabels = null;

            // same as above
            object objValues = null;
            try
            {
                // get from external source and store up
                cInstrument.GetTrailerExtraForScanNum(nScanNumber, ref objLabels, ref objValues, ref nNumberElements);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                // On FAIL, neither list has been touched. An error found by IsError afterwards
                // returns with both lists already extended.
                return FAIL;
            }

            // obtain arrays from the externally populated (by reference)
            // strings
            string[] sLabels = (string[])objLabels;
            // When nNumberElements is 0, these casts may receive null and still succeed, because
            // casting null to string[] is allowed and the loop never indexes the arrays. With
            // elements present, both arrays must hold at least nNumberElements entries, or the
            // indexer throws outside the try.
            string[] sValues = (string[])objValues;

            // populate the values into the user interface wrapper
            for (int i = 0; i < nNumberElements; i++)
            {
                // store up the labels, and their values
                listsLabels.Add(sLabels[i]);
                // Labels and values are appended in step, so entry i of listsLabels pairs with
                // entry i of listsValues, counting from whatever the lists held before the call.
                listsValues.Add(sValues[i]);
            }

            // assume failure at the outset
            int nIsError = 0;

            // assume success, store it accordingly
            int nErrorCode = SUCCESS;

            // determine if an error has occurred
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            // return accordingly
            return nErrorCode;
        }

        /// <summary>
        /// Method to get the trailer data extra from the .raw file, and
        /// return if accordingly here
        /// </summary>
        /// <param name="nScanNumber"></param>
        /// <param name="objLabels"></param>
        /// <param name="objValues"></param>
        /// <param name="nNumberElements"></param>
        /// <returns></returns>
        public int GetTrailerExtraForScanNum(int nScanNumber, ref object objLabels, ref object objValues, ref int nNumberElements)
        {
            // cast it accordingly on the local code
            IXRawfile3 cInstrument = this.Xraw2;

            // get it from the Thermo Fisher (inside code)
            try
            {
                // Labels and values come back uncast. GetTrailerExtraForScanNum2 casts them to
                // string[] and pairs them by index.
                cInstrument.GetTrailerExtraForScanNum(nScanNumber, ref objLabels, ref objValues, ref nNumberElements);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // see if we were successful in the gone'ness of this above function stuff ...
            // assume failure
            int nIsError = 0;

            // assume success, so store it accordingly
            int nErrorCode = SUCCESS;

            // determine if an error has occurred at this point
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            // return the error code accordingly
            return nErrorCode;
        }

        /// <summary>
        /// method to obtain the highest mass value accumulated by the .raw instrument
        /// during the run
        /// </summary>
        /// <param name="mzhigh"></param>
        /// <returns></returns>
        public int GetHighMass(ref double mzhigh)
        {
            IXRawfile3 cInstrument = this.Xraw2;
            try
            {
                cInstrument.GetHighMass(ref mzhigh);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure at the outset
            int nIsError = 0;

            // assume success, so store the response accordingly
            int nErrorCode = SUCCESS;

            // determine if an error has occurred
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            return nErrorCode;
        }

        /// <summary>
        /// Method to obtain the lowest mass value accumulated by the .raw instrument
        /// during the run
        /// </summary>
        /// <param name="mz"></param>
        /// <returns></returns>
        public int GetLowMass(ref double mz)
        {
            IXRawfile3 cInstrument = this.Xraw2;
            try
            {
                cInstrument.GetLowMass(ref mz);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure
            int nIsError = 0;

            // assume success, so store it accordingly
            int nErrorCode = SUCCESS;

            // determine if an error has occurred
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            return nErrorCode;
        }

        /// <summary>
        /// Method to obtain the type and or brand of the .raw instrument
        /// that was used for the run.  As always it is returned by reference
        /// as a string.
        /// </summary>
        /// <param name="instrument"></param>
        /// <returns></returns>
        public int GetInstName(ref string instrument)
        {
            IXRawfile3 cInstrument = this.Xraw2;
            try
            {
                cInstrument.GetInstName(ref instrument);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure
            int nIsError = 0;

            // assume succes sso store the answer accordingly
            int nErrorCode = SUCCESS;

            // determine if an error has occurred
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            return nErrorCode;
        }

        /// <summary>
        /// Method to obtain the instrument identification value from the
        /// .raw file, storing it by reference
        /// </summary>
        /// <param name="instid"></param>
        /// <returns></returns>
        public int GetInstrumentID(ref int instid)
        {
            IXRawfile3 cInstrument = this.Xraw2;
            try
            {
                cInstrument.GetInstrumentID(ref instid);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }
            // assume failure ...
            int nIsError = 0;

            // assume success ... store it appropriately
            int nErrorCode = SUCCESS;

            // determine if an error has occurred
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            return nErrorCode;
        }

        /// <summary>
        /// this method obtains the number of spectra within the .raw file while
        /// it's in an open state, and loaded up (in memory in the lib
        /// </summary>
        /// <param name="nspec"></param>
        /// <returns></returns>
        public int GetNumSpectra(ref int nspec)
        {
            // Calls the same library method as GetNumberSpectra, through the IXRawfile3 view of
            // the same Xraw2 object.
            IXRawfile3 cInstrument = this.Xraw2;
            try
            {
                // call the object in the local version of the cInstrument
                // external object
                cInstrument.GetNumSpectra(ref nspec);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure
            int nIsError = 0;

            // assume success, store it ...
            int nErrorCode = SUCCESS;

            // determine if an error has occurred
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            return nErrorCode;
        }

        /// <summary>
        /// Method to get the total number of tune statuses within the scans
        /// within an instrument log
        /// </summary>
        /// <param name="ntunes"></param>
        /// <returns></returns>
        public int GetNumTuneData(ref int ntunes)
        {
            IXRawfile3 cInstrument = this.Xraw2;
            try
            {
                // call the object in the local version of the cInstrument
                // external object
                cInstrument.GetNumTuneData(ref ntunes);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure for the process management
            int nIsError = 0;

            // assume success, so store it as you should
            int nErrorCode = SUCCESS;

            // determine if an error has occurred
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            return nErrorCode;
        }

        /// <summary>
        /// method to return the status log information for a specific scan
        /// within a .raw file's spec log.  This usually contains errors/warnings
        /// for the run and blank, or empty for successful runs
        /// </summary>
        /// <param name="scann"></param>
        /// <param name="rt"></param>
        /// <param name="labels"></param>
        /// <param name="values"></param>
        /// <param name="arraysize"></param>
        /// <returns></returns>
        public int GetStatusLogForScanNum(int scann, ref double rt, ref object labels, ref object values, ref int arraysize)
        {
            // rt, labels, values and arraysize are all written by the library. The label and value
            // arrays are returned uncast.
            IXRawfile3 cInstrument = this.Xraw2;
            try
            {
                // call the object in the local version of the cInstrument
                // external object
                cInstrument.GetStatusLogForScanNum(scann, ref rt, ref labels, ref values, ref arraysize);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure
            int nIsError = 0;

            // assume success, so store it accordingly too
            int nErrorCode = SUCCESS;

            // determine if an error has occurred
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            return nErrorCode;
        }

        /// <summary>
        /// method to return the number of log errors in the .raw file that was opened
        /// </summary>
        /// <param name="nlog"></param>
        /// <returns></returns>
        public int GetNumErrorLog(ref int nlog)
        {
            IXRawfile3 cInstrument = this.Xraw2;
            try
            {
                // call the object in the local version of the cInstrument
                // external object
                cInstrument.GetNumErrorLog(ref nlog);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure for process/manage state
            int nIsError = 0;

            // assume success, so store it accordingly
            int nErrorCode = SUCCESS;

            // determine if an error has occurred
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            // finally return the management state of success or failure accordingly
            return nErrorCode;
        }

        /// <summary>
        /// Method to retrieve the date of the acquisition (run) by
        /// the instrument on a specific raw file.  The date and or
        /// time/date is returned in string format.
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public int GetAcquisitionDate(ref string date)
        {
            IXRawfile3 cInstrument = this.Xraw2;
            try
            {
                // call the object in the local version of the cInstrument
                // external object
                cInstrument.GetAcquisitionDate(ref date);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure for process management
            int nIsError = 0;

            // assume success, so store it accordingly
            int nErrorCode = SUCCESS;

            // determine if an error has occurred
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            return nErrorCode;
        }

        /// <summary>
        /// Method to return the instrument hardware version at the time of the
        /// run/acquisition.  This can be important in making certain that 
        /// running code and other instrument inferences are correct if a version
        /// has been changed during a running project or time controlled machine
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public int GetInstHardwareVersion(ref string version)
        {
            IXRawfile3 cInstrument = this.Xraw2;
            try
            {
                // call the object in the local version of the cInstrument
                // external object
                cInstrument.GetInstHardwareVersion(ref version);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure for process management
            int nIsError = 0;

            // assume success, sot store it accordingly
            int nErrorCode = SUCCESS;

            // determine if an error has occurred
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            // return success potentially via error/failure state
            return nErrorCode;
        }

        /// <summary>
        /// Method to get the instrument method name and the refernece to the
        /// number of the run that it represents
        /// </summary>
        /// <param name="n"></param>
        /// <param name="method"></param>
        /// <returns></returns>
        public int GetInstMethod(int n, ref string method)
        {
            IXRawfile3 cInstrument = this.Xraw2;
            try
            {
                // call the object in the local version of the cInstrument
                // external object
                cInstrument.GetInstMethod(n, ref method);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure for process management
            int nIsError = 0;

            // assume succesds, so store that accordingly
            int nErrorCode = SUCCESS;

            // determine if an error has occurred
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            return nErrorCode;
        }

        /// <summary>
        /// Get the software version of the .raw instrument at the
        /// time of the .raw file recording that was created
        /// </summary>
        /// <param name="swversion"></param>
        /// <returns></returns>
        public int GetInstSoftwareVersion(ref string swversion)
        {
            IXRawfile3 cInstrument = this.Xraw2;
            try
            {
                // call the object in the local version of the cInstrument
                // external object
                cInstrument.GetInstSoftwareVersion(ref swversion);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure
            int nIsError = 0;

            // assume success
            int nErrorCode = SUCCESS;

            // determine if an error has occurred
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            return nErrorCode;
        }

        /// <summary>
        /// Method to return the maximum intensity value
        /// </summary>
        /// <param name="maxintensity"></param>
        /// <returns></returns>
        public int GetMaxIntensity(ref int maxintensity)
        {
            IXRawfile3 cInstrument = this.Xraw2;
            try
            {
                // call the object in the local version of the cInstrument
                // external object
                cInstrument.GetMaxIntensity(ref maxintensity);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure and return accordingly
            int nIsError = 0;

            // assume success and return accordingly
            int nErrorCode = SUCCESS;

            // determine if an error has occurred
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            return nErrorCode;
        }

        /// <summary>
        /// Method to obtain the variable and value for the tune results at
        /// the wanted scan for the tune
        /// </summary>
        /// <param name="segno"></param>
        /// <param name="vars"></param>
        /// <param name="vals"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public int GetTuneData(int segno, ref object vars, ref object vals, ref int size)
        {
            // vars and vals come back as raw objects, with size set by the library.
            IXRawfile3 cInstrument = this.Xraw2;
            try
            {
                // call the object in the local version of the cInstrument
                // external object
                cInstrument.GetTuneData(segno, ref vars, ref vals, ref size);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure at start of the check
            int nIsError = 0;

            // assume success, so store it accordingly
            int nErrorCode = SUCCESS;

            // determine if an error has occurred
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            return nErrorCode;
        }

        /// <summary>
        /// Method to return the error log item data stored within the .raw file
        /// there are data values, along with the information that the lab instrumental
        /// run deemed 'an error' worth logging
        /// </summary>
        /// <param name="n"></param>
        /// <param name="RT"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public int GetErrorLogItem(int n, ref double RT, ref string msg)
        {
            // n is passed through unchecked against GetNumErrorLog. An out-of-range index shows up
            // only as an exception (FAIL) or as a library error code.
            IXRawfile3 cInstrument = this.Xraw2;
            try
            {
                // call the object in the local version of the cInstrument
                // external object
                cInstrument.GetErrorLogItem(n, ref RT, ref msg);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure at start
            int nIsError = 0;

            // assume success, and so store it accordingly
            int nErrorCode = SUCCESS;

            // determine if an error has occurred
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            return nErrorCode;
        }

        /// <summary>
        /// Method to read the specific instrument method at a wanted run number
        /// </summary>
        /// <param name="n"></param>
        /// <param name="method"></param>
        /// <returns></returns>
        public int GetInstMethod1(int n, ref string method)
        {
            IXRawfile3 cInstrument = this.Xraw2;
            try
            {
                // call the object in the local version of the cInstrument
                // external object
                cInstrument.GetInstMethod(n, ref method);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure for process/management
            int nIsError = 0;

            // assume success, so store it accordingly
            int nErrorCode = SUCCESS;

            // determine if an error has occurred
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            // define the return code as success or failure
            return nErrorCode;
        }

        /// <summary>
        /// Method to obtain the instrument method information - based on a wanted run
        /// number in the instrument .raw file set. 
        /// </summary>
        /// <param name="n"></param>
        /// <param name="method"></param>
        /// <returns></returns>
        public int GetInstMethod2(int n, ref string method)
        {
            IXRawfile3 cInstrument = this.Xraw2;

            try
            {
                // call the object in the local version of the cInstrument
                // external object
                cInstrument.GetInstMethod(n, ref method);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure at start of invok - and process management notifications
            int nIsError = 0;

            // assume success - and storage of that fact accordingly
            int nErrorCode = SUCCESS;

            // determine if an error has occurred, send back reference
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            // send back error, or success code according to invokation results
            return nErrorCode;
        }

        /// <summary>
        /// Method to obtain the instrument method information - based on a wanted run
        /// number in the instrument .raw file set. 
        /// </summary>
        /// <param name="n"></param>
        /// <param name="method"></param>
        /// <returns></returns>
        public int GetInstMethod3(int n, ref string method)
        {
            IXRawfile3 cInstrument = this.Xraw2;

            try
            {
                // call the object in the local version of the cInstrument
                // external object
                cInstrument.GetInstMethod(n, ref method);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure at start of invok - and process management notifications
            int nIsError = 0;

            // assume success - and storage of that fact accordingly
            int nErrorCode = SUCCESS;

            // determine if an error has occurred, send back reference
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            // send back error, or success code according to invokation results
            return nErrorCode;
        }

        /// <summary>
        /// Method to obtain the instrument method information - based on a wanted run
        /// number in the instrument .raw file set. 
        /// 
        /// This method calls the file object directly, without a separate
        /// cInstrument reference
        /// </summary>
        /// <param name="n"></param>
        /// <param name="method"></param>
        /// <returns></returns>
        public int GetInstMethod4(int n, ref string method)
        {
            // Makes the same GetInstMethod call as the other GetInstMethod methods, but through
            // IXRawfile4 directly. Both name the same Xraw2 object, so the same library method
            // runs.
            try
            {
                // call the object directly on the
                // external object
                this.Xraw2.GetInstMethod(n, ref method);
            }
            catch (Exception eException)
            {
                // We had an exception. Store the exception in a
                // separate variable
                this.m_eException = eException;
                return FAIL;
            }

            // assume failure at start of invok - and process management notifications
            int nIsError = 0;

            // assume success - and storage of that fact accordingly
            int nErrorCode = SUCCESS;

            // determine if an error has occurred, send back reference
            this.Xraw2.IsError(ref nIsError);

            if (nIsError != 0)
            {
                this.Xraw2.GetErrorCode(ref nErrorCode);
            }

            // send back error, or success code according to invokation results
            return nErrorCode;
        }
        
        #endregion
    }
}
