/*
 * Declares a named processing step that receives a shared analyzer list, then runs.
 */
using System.Collections.Generic;

namespace RawMeat2
{
    interface IMeat
    {
        string CommonName();
        void SetRAFs(ref List < RawFileAnalyzer > rafs);
        void Process();

    }
}
