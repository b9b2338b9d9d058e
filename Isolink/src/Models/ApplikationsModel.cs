/*
 * ApplikationsModel holds an application-wide weld-seam display flag. The flag starts off, and it
 * can be changed only through SetzeZeigeSchweißnaht, which reports whether the value changed.
 */
using Sollavex.Gemeinsam.Basis;



namespace Isolink.Models
{
	public class ApplikationsModel
    {
		#region Felder und Properties

	    private Model _model;
        private bool _zeigeSchweißnaht;

        public bool ZeigeSchweißnaht
        {
            get { return _zeigeSchweißnaht; }
        }

        #endregion Properties


        #region Konstruktoren

        public ApplikationsModel()
        {
            _zeigeSchweißnaht = false;
        }

        #endregion Konstruktoren


        #region Methoden

        public bool SetzeZeigeSchweißnaht(bool zeigeSchweißnaht)
        {
	        // The method returns true only on a real change: going from false to true returns
	        // true, while setting true when it is already true returns false and leaves the flag
	        // as it is.
	        if (zeigeSchweißnaht != _zeigeSchweißnaht)
	        {
				_zeigeSchweißnaht = zeigeSchweißnaht;
				return true;
	        }

	        return false;
        }

		#endregion Methoden
	}
}
