using System;
using System.IO;

namespace Tests
{
    /// <summary>
    /// Writes stand-in raw files for the tests. Each line is one record with its fields separated
    /// by '|' here, written as the TAB the format uses.
    /// </summary>
    static class RawFiles
    {
        public static string Write(string name, params string[] lines)
        {
            string dir = Path.Combine(Path.GetTempPath(), "rawmeat-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, string.Join("\n", lines).Replace('|', '\t'));
            return path;
        }

        /// <summary>
        /// A small Orbitrap file: two FTMS full scans around one ion-trap MS2 scan.
        /// </summary>
        public static string Orbitrap()
        {
            return Write("orbi.raw",
                "# file records",
                "Instrument|LTQ Orbitrap XL",
                "HardwareVersion|2.5.5",
                "SoftwareVersion|2.5.0 SP2",
                "AcquisitionDate|12/14/2026 10:00:00",
                "InstrumentID|3",
                "MassResolution|0.5",
                "Method|first method",
                "Method|second method",
                "UserText|row zero",
                "Tune|0|Capillary Temp (C)|275",
                "Tune|0|Spray Voltage (kV)|1.8",
                "Tune|1|Capillary Temp (C)|280",
                "Error|1.5|Vacuum low",
                "",
                "Scan|1.0|FTMS + p NSI Full ms [400.00-1600.00]",
                "Status|Source Voltage (kV)|1.8",
                "Status|Source Current (uA)|2.5",
                "Trailer|Ion Injection Time (ms)|12.5",
                "Peak|445.12|5000|60000|10|20|1",
                "Peak|500.25|8000",
                "Peak|600.5|2000",
                "Scan|2.0|ITMS + c NSI d Full ms2 500.25@cid35.00 [135.00-510.00, 600.00-1010.00]",
                "Trailer|Charge State:|2",
                "Peak|200.1|300",
                "Peak|300.2|900",
                "Peak|700.3|600",
                "Scan|3.0|FTMS + p NSI Full ms [400.00-1600.00]",
                "Peak|445.12|3000",
                "Peak|500.25|4000",
                "Peak|700|1000");
        }
    }
}
