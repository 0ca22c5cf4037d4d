using System;

namespace RawMeat2
{
    /// <summary>
    /// Injection-time statistics of one kind of scan: the range, average and spread of the added
    /// times, how many reached the limit (the tune file's maximum ion time, where the fill
    /// stopped), and their histogram between the low value and the limit.
    /// </summary>
    public class ScanStatistics
    {
        double limit = 0;
        double cnt = 0;
        double min = 0;
        double max = 0;
        double sum = 0;
        double sum2 = 0;
        int saturation = 0;
        Histogram histo = null;

        public ScanStatistics(double low, double limit)
        {
            this.limit = limit;
            histo = new Histogram(low, limit);
        }

        public void add(double time)
        {
            if ((cnt == 0) || (time < min))
            {
                min = time;
            }
            if ((cnt == 0) || (time > max))
            {
                max = time;
            }

            cnt++;
            sum += time;
            sum2 += time * time;

            if (time >= limit)
            {
                saturation++;
            }

            histo.add(time);
        }

        public int Saturation { get { return saturation; } }
        public Histogram Histo { get { return histo; } }

        /// <summary>
        /// "[min <--> max] average +/- sigma", sigma being the population standard deviation;
        /// "NONE" when nothing was added.
        /// </summary>
        public string Summary
        {
            get
            {
                if (cnt == 0)
                {
                    return "NONE";
                }

                double avg = sum / cnt;
                double var = sum2 / cnt - avg * avg;
                double sig = 0;

                if (var > 0)
                {
                    sig = Math.Sqrt(var);
                }

                return "[" + min + " <--> " + max + "] " + avg.ToString("F3") + " +/- " + sig.ToString("F3");
            }
        }
    }
}
