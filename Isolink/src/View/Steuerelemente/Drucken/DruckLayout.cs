/*
 * Holds a page size and margins for printing in WPF device-independent units, parsed from length
 * strings with units such as mm or in. ColumnWidth derives the usable width from them.
 */
using System.Windows;

namespace Isolink.View.Steuerelemente.Drucken
{
    public class DruckLayout
    {
        private System.Windows.Size _Size;
        private System.Windows.Thickness _Margin;

        /// <summary>
        /// The four-value form copies left onto right and top onto bottom.
        /// </summary>
        public DruckLayout(string w, string h, string leftright, string topbottom)
            : this(w, h, leftright, topbottom, leftright, topbottom)
        {
        }

        public DruckLayout(string w, string h, string left, string top, string right, string bottom)
        {
            // LengthConverter turns unit strings into 1/96-inch units, e.g. 297mm ≈ 1122.5 and
            // 0.5in = 48; the invariant culture keeps the decimal point fixed.
            LengthConverter lc = new LengthConverter();
            double pw = (double)lc.ConvertFromInvariantString(w);
            double ph = (double)lc.ConvertFromInvariantString(h);
            double ll = (double)lc.ConvertFromInvariantString(left);
            double lt = (double)lc.ConvertFromInvariantString(top);
            double rr = (double)lc.ConvertFromInvariantString(right);
            double rb = (double)lc.ConvertFromInvariantString(bottom);
            _Size = new System.Windows.Size(pw, ph);
            _Margin = new System.Windows.Thickness(ll, lt, rr, rb);
        }

        public static readonly DruckLayout
            A3 = new DruckLayout("420mm", "297mm", "15mm", "10mm"),
            A4 = new DruckLayout("210mm", "297mm", "0.5in", "10mm");

        public System.Windows.Thickness Margin
        {
            get { return _Margin; }
            set { _Margin = value; }
        }

        public Size Size
        {
            get { return _Size; }
        }

        /// <summary>
        /// Page width minus left and right margins, e.g. A3: 420mm ≈ 1587.4 minus 2 × 15mm ≈ 113.4
        /// gives ≈ 1474.0.
        /// </summary>
        public double ColumnWidth
        {
            get
            {
                return Size.Width - Margin.Left - Margin.Right;
            }
        }

    }
}
