/*
 * Declares COM interop interfaces for a raw-file reader component. Each interface is matched to
 * the component by its Guid, and TypeIdentifier lets the runtime treat it as equivalent to any
 * other interface with the same GUID. IXRawfile holds the base member set, IXRawfile2 adds
 * nothing, and IXRawfile3 adds label, segmented mass list and scan event members, while IXRawfile4
 * redeclares most base members. No member returns a value: results come back through ref
 * parameters, with strings as BSTRs and arrays boxed in VARIANTs as ref object, usually next to a
 * ref int count. Error state is read through a separate pair of calls, IsError and GetErrorCode,
 * as ref ints.
 */
using System;
using System.Runtime.InteropServices;

namespace MSFileReaderLib
{

	/// <summary>
	/// The Guid must match the component's interface ID exactly, since casting the COM object to
	/// this interface asks for that ID; a changed GUID makes the cast fail.
	/// </summary>
	[
	ComImport, 
	TypeIdentifier,
	Guid("11B488A0-69B1-41FC-A660-FE8DF2A31F5B")
	]
	public interface IXRawfile
	{
        /// <summary>
        /// The path crosses as a BSTR, so the component receives a COM string rather than a .NET
        /// reference.
        /// </summary>
        [DispId(1)]
        void Open([MarshalAs(UnmanagedType.BStr)] string szFileName);

        [DispId(2)]
        void Close();

        /// <summary>
        /// The flag comes back as an int in pbIsError rather than a bool, so callers test it
        /// against zero.
        /// </summary>
        [DispId(7)]
        void IsError(ref int pbIsError);

        /// <summary>
        /// Fills a numeric code through a ref int; the meaning of each code is defined by the
        /// component, not here.
        /// </summary>
        [DispId(9)]
        void GetErrorCode(ref int pnErrorCode);

        /// <summary>
        /// The string is passed by ref, so whatever the caller puts in pbstrUserText is replaced by
        /// the component's value for nIndex.
        /// </summary>
        [DispId(20)]
        void GetSeqRowUserText(int nIndex, [MarshalAs(UnmanagedType.BStr)] ref string pbstrUserText);

        /// <summary>
        /// Both arguments are plain ints, and this file defines no enum for the controller type or
        /// number.
        /// </summary>
        [DispId(34)]
        void SetCurrentController(int nControllerType, int nControllerNumber);

        [DispId(36)]
        void GetNumSpectra(ref int pnNumberOfSpectra);

        [DispId(38)]
        void GetNumErrorLog(ref int pnNumberOfErrorLogEntries);

        [DispId(39)]
        void GetNumTuneData(ref int pnNumTuneData);

        [DispId(40)]
        void GetMassResolution(ref double pdMassResolution);

        /// <summary>
        /// Mass and time bounds arrive as doubles through ref parameters, and each call fills
        /// exactly one value.
        /// </summary>
        [DispId(43)]
        void GetLowMass(ref double pdLowMass);

        [DispId(44)]
        void GetHighMass(ref double pdHighMass);

        [DispId(45)]
        void GetStartTime(ref double pdStartTime);

        [DispId(46)]
        void GetEndTime(ref double pdEndTime);

        [DispId(48)]
        void GetMaxIntensity(ref int pnMaxIntensity);

        /// <summary>
        /// First and last spectrum numbers come from two separate calls, so a caller walking the
        /// scans needs both before the loop starts.
        /// </summary>
        [DispId(49)]
        void GetFirstSpectrumNumber(ref int pnFirstSpectrum);

        [DispId(50)]
        void GetLastSpectrumNumber(ref int pnLastSpectrum);

        [DispId(51)]
        void GetInstrumentID(ref int pnInstrumentID);

        [DispId(61)]
        void GetAcquisitionDate([MarshalAs(UnmanagedType.BStr)] ref string pbstrAcquisitionDate);

        /// <summary>
        /// The filter array comes back boxed in a VARIANT, so the caller must cast pvarFilterArray,
        /// with pnArraySize giving its length.
        /// </summary>
        [DispId(68)]
        void GetFilters([MarshalAs(UnmanagedType.Struct)] ref object pvarFilterArray, ref int pnArraySize);

        /// <summary>
        /// ScanNumFromRT and RTFromScanNum convert between retention time and scan number in
        /// opposite directions, each filling its ref output.
        /// </summary>
        [DispId(69)]
        void ScanNumFromRT(double dRT, ref int pnScanNumber);

        [DispId(70)]
        void RTFromScanNum(int nScanNumber, ref double pdRT);

        [DispId(71)]
        void GetFilterForScanNum(int nScanNumber, [MarshalAs(UnmanagedType.BStr)] ref string pbstrFilter);

        [DispId(72)]
        void GetFilterForScanRT(double dRT, [MarshalAs(UnmanagedType.BStr)] ref string pbstrFilter);

        /// <summary>
        /// pnScanNumber and pdCentroidPeakWidth are ref, so the component can write back to them.
        /// bCentroidResult is an int used as a flag, and the mass list and peak flags come back as
        /// two VARIANTs whose size is reported in pnArraySize.
        /// </summary>
        [DispId(73)]
        void GetMassListFromScanNum(ref int pnScanNumber, [MarshalAs(UnmanagedType.BStr)] string bstrFilter, int nIntensityCutoffType, int nIntensityCutoffValue, int nMaxNumberOfPeaks, int bCentroidResult, ref double pdCentroidPeakWidth, [MarshalAs(UnmanagedType.Struct)] ref object pvarMassList, [MarshalAs(UnmanagedType.Struct)] ref object pvarPeakFlags, ref int pnArraySize);

        /// <summary>
        /// Same shape as GetMassListFromScanNum, but keyed by retention time through ref pdRT
        /// instead of a scan number.
        /// </summary>
        [DispId(74)]
        void GetMassListFromRT(ref double pdRT, [MarshalAs(UnmanagedType.BStr)] string bstrFilter, int nIntensityCutoffType, int nIntensityCutoffValue, int nMaxNumberOfPeaks, int bCentroidResult, ref double pdCentroidPeakWidth, [MarshalAs(UnmanagedType.Struct)] ref object pvarMassList, [MarshalAs(UnmanagedType.Struct)] ref object pvarPeakFlags, ref int pnArraySize);

        /// <summary>
        /// One call fills ten ref outputs for a single scan; pbUniformTime is an int flag, not a
        /// bool.
        /// </summary>
        [DispId(79)]
        void GetScanHeaderInfoForScanNum(int nScanNumber, ref int pnNumPackets, ref double pdStartTime, ref double pdLowMass, ref double pdHighMass, ref double pdTIC, ref double pdBasePeakMass, ref double pdBasePeakIntensity, ref int pnNumChannels, ref int pbUniformTime, ref double pdFrequency);

        /// <summary>
        /// Labels and values arrive as two VARIANTs, with pnArraySize giving the count, and
        /// pdStatusLogRT receives a time for the entry.
        /// </summary>
        [DispId(80)]
        void GetStatusLogForScanNum(int nScanNumber, ref double pdStatusLogRT, [MarshalAs(UnmanagedType.Struct)] ref object pvarLabels, [MarshalAs(UnmanagedType.Struct)] ref object pvarValues, ref int pnArraySize);

        [DispId(86)]
        void GetTrailerExtraForScanNum(int nScanNumber, [MarshalAs(UnmanagedType.Struct)] ref object pvarLabels, [MarshalAs(UnmanagedType.Struct)] ref object pvarValues, ref int pnArraySize);

        /// <summary>
        /// The message comes back as a BSTR together with a time in pdRT for item nItemNumber.
        /// </summary>
        [DispId(92)]
        void GetErrorLogItem(int nItemNumber, ref double pdRT, [MarshalAs(UnmanagedType.BStr)] ref string pbstrErrorMessage);

        [DispId(93)]
        void GetTuneData(int nSegmentNumber, [MarshalAs(UnmanagedType.Struct)] ref object pvarLabels, [MarshalAs(UnmanagedType.Struct)] ref object pvarValues, ref int pnArraySize);

        [DispId(95)]
        void GetInstMethod(int nInstMethodItem, [MarshalAs(UnmanagedType.BStr)] ref string pbstrInstMethod);

        /// <summary>
        /// Two chromatogram types are combined through nChroOperator, each with its own mass range
        /// string. pdStartTime and pdEndTime are ref, so the component can write to them.
        /// </summary>
        [DispId(96)]
        void GetChroData(int nChroType1, int nChroOperator, int nChroType2, [MarshalAs(UnmanagedType.BStr)] string bstrFilter, [MarshalAs(UnmanagedType.BStr)] string bstrMassRanges1, [MarshalAs(UnmanagedType.BStr)] string bstrMassRanges2, double dDelay, ref double pdStartTime, ref double pdEndTime, int nSmoothingType, int nSmoothingValue, [MarshalAs(UnmanagedType.Struct)] ref object pvarChroData, [MarshalAs(UnmanagedType.Struct)] ref object pvarPeakFlags, ref int pnArraySize);

        [DispId(100)]
        void GetInstName([MarshalAs(UnmanagedType.BStr)] ref string pbstrInstName);

        [DispId(103)]
        void GetInstSoftwareVersion([MarshalAs(UnmanagedType.BStr)] ref string pbstrInstSoftwareVersion);

        [DispId(104)]
        void GetInstHardwareVersion([MarshalAs(UnmanagedType.BStr)] ref string pbstrInstHardwareVersion);

        /// <summary>
        /// Takes three pairs of ref scan numbers, one for the averaged range and two for background
        /// ranges, then the same filter, cutoff and centroid inputs as the single-scan mass list
        /// calls.
        /// </summary>
        [DispId(109)]
        void GetAverageMassList(ref int pnFirstAvgScanNumber, ref int pnLastAvgScanNumber, ref int pnFirstBkg1ScanNumber, ref int pnLastBkg1ScanNumber, ref int pnFirstBkg2ScanNumber, ref int pnLastBkg2ScanNumber, [MarshalAs(UnmanagedType.BStr)] string bstrFilter, int nIntensityCutoffType, int nIntensityCutoffValue, int nMaxNumberOfPeaks, int bCentroidResult, ref double pdCentroidPeakWidth, [MarshalAs(UnmanagedType.Struct)] ref object pvarMassList, [MarshalAs(UnmanagedType.Struct)] ref object pvarPeakFlags, ref int pnArraySize);
	}


	/// <summary>
	/// Sits between IXRawfile and IXRawfile3 in the base lists. Nothing calls a member through it,
	/// so it declares none.
	/// </summary>
	[
	ComImport, 
	TypeIdentifier,
	Guid("55A25FF7-F437-471F-909A-D7F2B5930805")
	]
	public interface IXRawfile2 : IXRawfile
	{
	}


	/// <summary>
	/// Redeclaring members with "new" and the same DispId keeps the members reachable
	/// through this interface while the late-bound call still hits the same entry.
	/// </summary>
	[
	ComImport, 
	TypeIdentifier,
	Guid("19A00B1E-1559-42B1-9A46-08A5E599EDEE")
	]
	public interface IXRawfile3 : IXRawfile2, IXRawfile
	{
        /// <summary>
        /// Only four base members are redeclared here; the others stay reachable through the
        /// inherited IXRawfile declarations.
        /// </summary>
        [DispId(7)]
        new void IsError(ref int pbIsError);

        [DispId(9)]
        new void GetErrorCode(ref int pnErrorCode);

        [DispId(20)]
        new void GetSeqRowUserText(int nIndex, [MarshalAs(UnmanagedType.BStr)] ref string pbstrUserText);

        [DispId(86)]
        new void GetTrailerExtraForScanNum(int nScanNumber, [MarshalAs(UnmanagedType.Struct)] ref object pvarLabels, [MarshalAs(UnmanagedType.Struct)] ref object pvarValues, ref int pnArraySize);

        /// <summary>
        /// pnScanNumber is ref. Labels and flags come back as two VARIANTs with no count parameter,
        /// so the caller must take lengths from the arrays themselves.
        /// </summary>
        [DispId(118)]
        void GetLabelData([MarshalAs(UnmanagedType.Struct)] ref object pvarLabels, [MarshalAs(UnmanagedType.Struct)] ref object pvarFlags, ref int pnScanNumber);

        /// <summary>
        /// Extends the single-scan mass list call with three more outputs: segment data in
        /// pvarSegments, their count in pnNumSegments, and a low and high mass range VARIANT.
        /// </summary>
        [DispId(121)]
        void GetSegmentedMassListFromScanNum(ref int pnScanNumber, [MarshalAs(UnmanagedType.BStr)] string bstrFilter, int nIntensityCutoffType, int nIntensityCutoffValue, int nMaxNumberOfPeaks, int bCentroidResult, ref double pdCentroidPeakWidth, [MarshalAs(UnmanagedType.Struct)] ref object pvarMassList, [MarshalAs(UnmanagedType.Struct)] ref object pvarPeakFlags, ref int pnArraySize, [MarshalAs(UnmanagedType.Struct)] ref object pvarSegments, ref int pnNumSegments, [MarshalAs(UnmanagedType.Struct)] ref object pvarLowHighMassRange);

        /// <summary>
        /// The scan event text for nScanNumber is written into a ref BSTR.
        /// </summary>
        [DispId(122)]
        void GetScanEventForScanNum(int nScanNumber, [MarshalAs(UnmanagedType.BStr)] ref string pbstrScanEvent);

	}

    /// <summary>
    /// Redeclares every IXRawfile member except GetSeqRowUserText and GetTrailerExtraForScanNum,
    /// each with its matching DispId. Those two members and the IXRawfile3 additions are inherited
    /// rather than redeclared.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("E7CF6760-11CD-4260-B5B0-FCE2AD97547B")]
    public interface IXRawfile4 : IXRawfile3, IXRawfile2, IXRawfile
    {
        /// <summary>
        /// DispId 1 matches IXRawfile.Open. A different ID here would send calls made through
        /// IXRawfile4 to a different entry than the same call made through IXRawfile.
        /// </summary>
        [DispId(1)]
        new void Open([MarshalAs(UnmanagedType.BStr)] string szFileName);

        [DispId(2)]
        new void Close();

        [DispId(7)]
        new void IsError(ref int pbIsError);

        [DispId(9)]
        new void GetErrorCode(ref int pnErrorCode);

        [DispId(34)]
        new void SetCurrentController(int nControllerType, int nControllerNumber);

        [DispId(36)]
        new void GetNumSpectra(ref int pnNumberOfSpectra);

        [DispId(38)]
        new void GetNumErrorLog(ref int pnNumberOfErrorLogEntries);

        [DispId(39)]
        new void GetNumTuneData(ref int pnNumTuneData);

        [DispId(40)]
        new void GetMassResolution(ref double pdMassResolution);

        [DispId(43)]
        new void GetLowMass(ref double pdLowMass);

        [DispId(44)]
        new void GetHighMass(ref double pdHighMass);

        [DispId(45)]
        new void GetStartTime(ref double pdStartTime);

        [DispId(46)]
        new void GetEndTime(ref double pdEndTime);

        [DispId(48)]
        new void GetMaxIntensity(ref int pnMaxIntensity);

        [DispId(49)]
        new void GetFirstSpectrumNumber(ref int pnFirstSpectrum);

        [DispId(50)]
        new void GetLastSpectrumNumber(ref int pnLastSpectrum);

        [DispId(51)]
        new void GetInstrumentID(ref int pnInstrumentID);

        [DispId(61)]
        new void GetAcquisitionDate([MarshalAs(UnmanagedType.BStr)] ref string pbstrAcquisitionDate);

        [DispId(68)]
        new void GetFilters([MarshalAs(UnmanagedType.Struct)] ref object pvarFilterArray, ref int pnArraySize);

        [DispId(69)]
        new void ScanNumFromRT(double dRT, ref int pnScanNumber);

        [DispId(70)]
        new void RTFromScanNum(int nScanNumber, ref double pdRT);

        [DispId(71)]
        new void GetFilterForScanNum(int nScanNumber, [MarshalAs(UnmanagedType.BStr)] ref string pbstrFilter);

        [DispId(72)]
        new void GetFilterForScanRT(double dRT, [MarshalAs(UnmanagedType.BStr)] ref string pbstrFilter);

        /// <summary>
        /// The signature must stay identical to the DispId 73 declaration in IXRawfile, including
        /// ref on pnScanNumber and pdCentroidPeakWidth, or the two declarations disagree on how
        /// arguments are marshaled.
        /// </summary>
        [DispId(73)]
        new void GetMassListFromScanNum(ref int pnScanNumber, [MarshalAs(UnmanagedType.BStr)] string bstrFilter, int nIntensityCutoffType, int nIntensityCutoffValue, int nMaxNumberOfPeaks, int bCentroidResult, ref double pdCentroidPeakWidth, [MarshalAs(UnmanagedType.Struct)] ref object pvarMassList, [MarshalAs(UnmanagedType.Struct)] ref object pvarPeakFlags, ref int pnArraySize);

        [DispId(74)]
        new void GetMassListFromRT(ref double pdRT, [MarshalAs(UnmanagedType.BStr)] string bstrFilter, int nIntensityCutoffType, int nIntensityCutoffValue, int nMaxNumberOfPeaks, int bCentroidResult, ref double pdCentroidPeakWidth, [MarshalAs(UnmanagedType.Struct)] ref object pvarMassList, [MarshalAs(UnmanagedType.Struct)] ref object pvarPeakFlags, ref int pnArraySize);

        [DispId(79)]
        new void GetScanHeaderInfoForScanNum(int nScanNumber, ref int pnNumPackets, ref double pdStartTime, ref double pdLowMass, ref double pdHighMass, ref double pdTIC, ref double pdBasePeakMass, ref double pdBasePeakIntensity, ref int pnNumChannels, ref int pbUniformTime, ref double pdFrequency);

        [DispId(80)]
        new void GetStatusLogForScanNum(int nScanNumber, ref double pdStatusLogRT, [MarshalAs(UnmanagedType.Struct)] ref object pvarLabels, [MarshalAs(UnmanagedType.Struct)] ref object pvarValues, ref int pnArraySize);

        [DispId(92)]
        new void GetErrorLogItem(int nItemNumber, ref double pdRT, [MarshalAs(UnmanagedType.BStr)] ref string pbstrErrorMessage);

        [DispId(93)]
        new void GetTuneData(int nSegmentNumber, [MarshalAs(UnmanagedType.Struct)] ref object pvarLabels, [MarshalAs(UnmanagedType.Struct)] ref object pvarValues, ref int pnArraySize);

        [DispId(95)]
        new void GetInstMethod(int nInstMethodItem, [MarshalAs(UnmanagedType.BStr)] ref string pbstrInstMethod);

        [DispId(96)]
        new void GetChroData(int nChroType1, int nChroOperator, int nChroType2, [MarshalAs(UnmanagedType.BStr)] string bstrFilter, [MarshalAs(UnmanagedType.BStr)] string bstrMassRanges1, [MarshalAs(UnmanagedType.BStr)] string bstrMassRanges2, double dDelay, ref double pdStartTime, ref double pdEndTime, int nSmoothingType, int nSmoothingValue, [MarshalAs(UnmanagedType.Struct)] ref object pvarChroData, [MarshalAs(UnmanagedType.Struct)] ref object pvarPeakFlags, ref int pnArraySize);

        [DispId(100)]
        new void GetInstName([MarshalAs(UnmanagedType.BStr)] ref string pbstrInstName);

        [DispId(103)]
        new void GetInstSoftwareVersion([MarshalAs(UnmanagedType.BStr)] ref string pbstrInstSoftwareVersion);

        [DispId(104)]
        new void GetInstHardwareVersion([MarshalAs(UnmanagedType.BStr)] ref string pbstrInstHardwareVersion);

        /// <summary>
        /// As with the other redeclarations, the parameter list and the DispId must track the
        /// IXRawfile declaration of GetAverageMassList exactly.
        /// </summary>
        [DispId(109)]
        new void GetAverageMassList(ref int pnFirstAvgScanNumber, ref int pnLastAvgScanNumber, ref int pnFirstBkg1ScanNumber, ref int pnLastBkg1ScanNumber, ref int pnFirstBkg2ScanNumber, ref int pnLastBkg2ScanNumber, [MarshalAs(UnmanagedType.BStr)] string bstrFilter, int nIntensityCutoffType, int nIntensityCutoffValue, int nMaxNumberOfPeaks, int bCentroidResult, ref double pdCentroidPeakWidth, [MarshalAs(UnmanagedType.Struct)] ref object pvarMassList, [MarshalAs(UnmanagedType.Struct)] ref object pvarPeakFlags, ref int pnArraySize);
    }
}
