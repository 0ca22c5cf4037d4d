using System;

namespace RawMeat2
{
    /// <summary>
    /// Carries a progress message of RawFileAnalyzer.ProgressEvent.
    /// </summary>
    public class RawFileAnalyzerEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}
