/*
 * Copies a fixed list of named EWK properties into the inherited Eigenschaften store and back by
 * reflection. ReadFrom and WriteInto both walk the key array the constructor sets, so they always
 * handle the same keys in the same order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using TA2_Calculation;

namespace Isolink.Projekt
{
	[XmlRoot(ElementName = "Projekt", Namespace = "Isolink.Projekt", IsNullable = false)]
	public class EWKItem : EigenschaftenBasic
	{
		public EWKItem()
		{
			// Each key must name a public readable and writable property of EWK, since GetProperty
			// returns null for any other name and the following call then throws.
			EigenschaftenKeysArray = new string[] { "Bezeichnung", "p", "MatEf", "QkEf", "MhgEigenEf", "VvkEf", "erhoehungZugkraefte",
			"Effektivitaetsbeiwerte", "iZuganker", "Az1", "qSchD", "KDS", "AuskragungBeruecksichtigen",
			"GammaG", "GammaQ", "Eigengewicht", "GewichtBekleidung", "Erddruck", "Winddruck", "Windsog", "Frischbetondruck", "Temperaturdifferenz", "TemperaturdifferenzLinear", "Auflast" };
		}

		/// <summary>
		/// Fills with data from obj
		/// </summary>
		/// <param name="ewk"></param>
		public void ReadFrom(EWK ewk)
		{
			Name = ewk.Bezeichnung;

			foreach (string key in EigenschaftenKeysArray)
			{
				object value = ewk.GetType().GetProperty(key).GetValue(ewk);
				if (value != null)
				{
					Eigenschaften[key] = value;
				}
			}
		}

		/// <summary>
		/// Writes content to obj
		/// </summary>
		/// <param name="ewk"></param>
		public void WriteInto(EWK ewk)
		{
			// überprüfen, ob 'AuskragungBeruecksichtigen' in den Eigenschaften vorhanden ist; falls nicht, den Wert hinzufügen
			if (!Eigenschaften.ContainsKey("AuskragungBeruecksichtigen"))
            {
                EWK ewk_get = new EWK();
                // Standardwert aus einem neuen EWK holen und in das Eigenschaften Dictionary schreiben
                var Wert = ewk_get.AuskragungBeruecksichtigen;
                Eigenschaften.Add("AuskragungBeruecksichtigen", Wert);
            }

            // A key missing from the store leaves the EWK's own value in place.
            foreach (string key in EigenschaftenKeysArray)
			{
				Eigenschaften.TryGetValue(key, out object value);
				if (value != null)
				{
					ewk.GetType().GetProperty(key).SetValue(ewk, value);
				}
			}
		}
	}
}
