using System;

namespace RawMeat2
{
    /// <summary>
    /// Counts values in BINS equal-width bins between a low and a high value. Values below the
    /// low count in the first bin, values at or above the high in the last.
    /// </summary>
    public class Histogram
    {
        public const int BINS = 20;

        double m_low;
        double m_high;
        int[] m_counts = new int[BINS];

        public Histogram(double low, double high)
        {
            m_low = low;
            m_high = high;
        }

        public void add(double x)
        {
            int bin = (int)Math.Floor((x - m_low) / (m_high - m_low) * BINS);
            m_counts[Math.Max(0, Math.Min(BINS - 1, bin))]++;
        }

        public int[] Counts { get { return m_counts; } }
    }
}
