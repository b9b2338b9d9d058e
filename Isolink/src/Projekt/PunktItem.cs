/*
 * Stores the X, Y and Z properties of a CAD point as name/value pairs and writes them back into a
 * given point by reflection. TragschichtItem and AnkerItem use it for every point they save.
 */
using Ixlavio.Common.Geometrie;
using System.Linq;
using System.Xml.Serialization;

namespace Isolink.Projekt
{
	[XmlRoot(ElementName = "Projekt", Namespace = "Isolink.Projekt", IsNullable = false)]
	public class PunktItem : EigenschaftenBasic
	{
		public PunktItem()
		{
			EigenschaftenKeysArray = new string[] { "X", "Y", "Z" };
		}

		/// <summary>
		/// Fills with data from obj
		/// </summary>
		/// <param name="punkt"></param>
		public void ReadFrom(Cadida.CAD.EngineDWG.Elemente.Punkt punkt)
		{
			foreach (string x in EigenschaftenKeysArray )
			{
				object value = punkt.GetType().GetProperty(x).GetValue(punkt);
				if (value != null)
				{
					Eigenschaften[x] = value;
				}
			}
		}

		/// <summary>
		/// Writes content to obj
		/// </summary>
		/// <param name="punkt"></param>
		public void WriteInto(ref Cadida.CAD.EngineDWG.Elemente.Punkt punkt)
		{
			foreach (string x in EigenschaftenKeysArray)
			{
				object value = Eigenschaften[x];
				if (value != null)
				{
					// The stored value must match the property's type, or SetValue throws.
					punkt.GetType().GetProperty(x).SetValue(punkt, value);
				}
			}
		}
	}
}
