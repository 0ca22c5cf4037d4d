namespace RawMeat2
{
    /// <summary>
    /// One point of a trace: k is the retention time, v the value at it.
    /// </summary>
    public class Pair
    {
        public double k;
        public double v;

        public Pair(double k, double v)
        {
            this.k = k;
            this.v = v;
        }
    }
}
