/*
 * KoordinatenPunkt is a numbered point with three coordinates. The shorter constructor builds a
 * point in the plane, with Z set to zero.
 */
namespace Isolink.Models
{
	public class KoordinatenPunkt
	{
		#region Felder und Properties

		public int Index { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
		public double Z { get; set; }

        #endregion


        #region Konstruktoren

		public KoordinatenPunkt()
		{
		}

		public KoordinatenPunkt(int index, double x, double y)
		{
			Index = index;
			X = x;
			Y = y;
			// For example, new KoordinatenPunkt(2, 1.5, 3.0) gives Z = 0.
			Z = 0;
		}

		public KoordinatenPunkt(int index, double x, double y, double z)
        {
	        Index = index;
	        X = x;
	        Y = y;
	        Z = z;
        }

		#endregion
	}
}
