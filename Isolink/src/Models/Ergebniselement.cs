/*
 * Ergebniselement is one result line shown as text, with a name, a value and a unit.
 */
namespace Isolink.Models
{
	public class Ergebniselement
	{
		#region Felder und Properties

		public string Name { get; set; }
		public string Wert { get; set; }
		public string Einheit { get; set; }

		#endregion

		#region Konstruktoren

		/// <summary>
		/// With the default constructor all three fields start as empty strings, so none of them is
		/// null.
		/// </summary>
		public Ergebniselement()
        {
	        Name = "";
	        Wert = "";
	        Einheit = "";
        }

        public Ergebniselement(string name, string wert, string einheit)
        {
	        Name = name;
	        Wert = wert;
	        Einheit = einheit;
        }

        #endregion

	}
}
