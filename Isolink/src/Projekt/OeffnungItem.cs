/*
 * Stores an opening's name, its runtime type name and its properties as name/value pairs, and
 * restores them. ReadFrom records the type in Typ, and WriteInto compares Typ to pick the key list
 * and, for rectangles, to create the object it fills.
 */
using System.Xml.Serialization;
using TA2_Calculation;

namespace Isolink.Projekt
{
    [XmlRoot(ElementName = "Projekt", Namespace = "Isolink.Projekt", IsNullable = false)]
	public class OeffnungItem : EigenschaftenBasic
	{
		public OeffnungItem()
		{
			EigenschaftenKeysArray = new string[] { "Bezeichnung" };
		}

		/// <summary>
		/// Fills with data from obj
		/// </summary>
		/// <param name="oeffnung"></param>
		public void ReadFrom(Oeffnung oeffnung)
		{
			Name = oeffnung.Bezeichnung;
			Typ = oeffnung.GetType().ToString();

			OeffnungRechteck oeffnungRechteck = oeffnung as OeffnungRechteck;
            string[] p_prop = EigenschaftenKeysArray;
            // Rectangles get the longer key list; any other opening type stores only Bezeichnung.
            if (oeffnungRechteck != null)
			{
                p_prop = new string[] { "Bezeichnung", "x", "y", "Breite", "Hoehe", "Schichten" };
            }

            foreach (string x in p_prop)
			{
				object value = oeffnung.GetType().GetProperty(x).GetValue(oeffnung);
				if (value != null)
				{
					Eigenschaften[x] = value;
				}
			}
		}

		/// <summary>
		/// Writes content to obj
		/// </summary>
		/// <param name="oeffnung"></param>
		public void WriteInto(ref Oeffnung oeffnung)
		{

			string[] p_prop = EigenschaftenKeysArray;

            if (Typ == typeof(OeffnungRechteck).ToString())
            {
                p_prop = new string[] { "Bezeichnung", "x", "y", "Breite", "Hoehe", "Schichten" };
                // Because the parameter is ref, the caller's variable receives this new rectangle;
                // for other types the passed object is kept and only Bezeichnung is set on it.
                oeffnung = new OeffnungRechteck();
            }
            foreach (string x in p_prop)
			{
                Eigenschaften.TryGetValue(x, out object value);
				if (value != null)
				{
					oeffnung.GetType().GetProperty(x).SetValue(oeffnung, value);
				}
			}
		}

	}
}
