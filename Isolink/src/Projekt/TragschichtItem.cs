/*
 * Saves a support layer's Bezeichnung, Bewehrungsgrad, Dicke and outline points, and restores
 * them. The scalar values go through the inherited store by reflection, and each outline point
 * becomes its own PunktItem in UmrissListe, in the layer's point order. ReadFrom takes a
 * Tragschicht, while WriteInto accepts any Schicht.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using TA2_Calculation;
using Sollavex;
using Cadida.CAD.EngineDWG.Elemente;

namespace Isolink.Projekt
{
    [XmlRoot(ElementName = "Projekt", Namespace = "Isolink.Projekt", IsNullable = false)]

	public class TragschichtItem : EigenschaftenBasic
	{
		private List<PunktItem> _umrissItemListe;
		public List<PunktItem> UmrissListe
		{
			get { return _umrissItemListe; }
			set { _umrissItemListe = value; }
		}

		public TragschichtItem()
		{
			EigenschaftenKeysArray = new string[] { "Bezeichnung", "Bewehrungsgrad", "Dicke" };
			// Starts empty, so ReadFrom can append to it directly.
			UmrissListe = new List<PunktItem>();
		}

		//***********************************************************
		// TA2 --> Isolink.Projekt
		//***********************************************************
		/// <summary>
		/// Fills with data from obj
		/// </summary>
		/// <param name="tragschicht"></param>
		public void ReadFrom(Tragschicht tragschicht)
		{
			Name = tragschicht.Bezeichnung;

			foreach (string x in EigenschaftenKeysArray)
			{
				object value = tragschicht.GetType().GetProperty(x).GetValue(tragschicht);
				if (value != null)
				{
					Eigenschaften[x] = value;
				}
			}

			// Points are appended without clearing UmrissListe first, so an item should read one
			// layer once; a second call would add the same points again.
			for (int i = 0; i < tragschicht.Umrisspunkte.PunktenList.Count; i++)
			{
				PunktItem nPunktItem = new PunktItem();
				nPunktItem.ReadFrom(tragschicht.Umrisspunkte.PunktenList[i]);
				UmrissListe.Add(nPunktItem);
			}

		}

		//***********************************************************
		// Isolink.Projekt --> TA2 
		//***********************************************************
		/// <summary>
		/// Writes content to obj
		/// </summary>
		/// <param name="tragschicht"></param>
		public void WriteInto(Schicht tragschicht)
		{
			foreach (string x in EigenschaftenKeysArray)
			{
				Eigenschaften.TryGetValue(x, out object value);
				if (value != null)
				{
					tragschicht.GetType().GetProperty(x).SetValue(tragschicht, value);
				}
			}

			// Clearing first makes the saved outline replace the layer's points instead of being
			// added to them.
			tragschicht.Umrisspunkte.PunktenList.Clear();

			for (int i = 0; i < UmrissListe.Count; i++)
			{
				Punkt nPunkt = new Punkt();
				UmrissListe[i].WriteInto(ref nPunkt);
				tragschicht.Umrisspunkte.PunktenList.Add(nPunkt);
			}
		}
	}
}
