// STAND-IN for the vendor's Syncfusion.Drawing.BrushInfo (its controls can't be had here): a fill
// made from one colour, which it holds.
using System.Drawing;

namespace Syncfusion.Drawing
{
    public class BrushInfo
    {
        public BrushInfo(Color color)
        {
            Color = color;
        }

        public Color Color { get; private set; }
    }
}
