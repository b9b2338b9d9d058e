/*
 * Stores a reinforcement's name, its runtime type name and its properties as name/value pairs, and
 * restores them. A rectangle stores x, y, Breite, Hoehe, Schichten, Bewehrungsgrad and Dicke besides
 * Bezeichnung, while other types store only Bezeichnung.
 */
using System.Xml.Serialization;
using TA2_Calculation;
using Ixlavio.Common.Geometrie;

namespace Isolink.Projekt
{
    [XmlRoot(ElementName = "Projekt", Namespace = "Isolink.Projekt", IsNullable = false)]

	public class VerstaerkungItem : EigenschaftenBasic
	{
		public VerstaerkungItem()
		{
			EigenschaftenKeysArray = new string[] { "Bezeichnung" }; 
		}

		/// <summary>
		/// Fills with data from obj
		/// </summary>
		/// <param name="verstaerkung"></param>
		public void ReadFrom(Verstaerkung verstaerkung)
		{
            Name = verstaerkung.Bezeichnung;
			// Typ holds the full type name, which WriteInto compares with
			// typeof(VerstaerkungRechteck).ToString() to choose the object and the key list.
			Typ = verstaerkung.GetType().ToString();

			VerstaerkungRechteck verstaerkungRechteck = verstaerkung as VerstaerkungRechteck;
			string[] p_prop = EigenschaftenKeysArray;

            if (verstaerkungRechteck != null)
			{
                p_prop = new string[] { "Bezeichnung", "x", "y", "Breite", "Hoehe", "Schichten", "Bewehrungsgrad", "Dicke" };
            }

            foreach (string x in p_prop)
			{
				object value = verstaerkung.GetType().GetProperty(x).GetValue(verstaerkung);
				if (value != null)
				{
					Eigenschaften[x] = value;
				}
			}
		}

		/// <summary>
		/// Writes content to obj
		/// </summary>
		/// <param name="verstaerkung"></param>
		public void WriteInto(ref Verstaerkung verstaerkung)
		{
			string[] p_prop = EigenschaftenKeysArray;

			if (Typ == typeof(VerstaerkungRechteck).ToString())
            {
                p_prop = new string[] { "Bezeichnung", "x", "y", "Breite", "Hoehe", "Schichten", "Bewehrungsgrad", "Dicke" };
                // The ref parameter lets the caller receive this new rectangle in place of the
                // object passed in; properties not in the list keep the new object's defaults.
                verstaerkung = new VerstaerkungRechteck();
            }
            foreach (string x in p_prop)
			{
                Eigenschaften.TryGetValue(x, out object value);
				if (value != null)
				{
					verstaerkung.GetType().GetProperty(x).SetValue(verstaerkung, value);
				}
			}
		}
	}
}
