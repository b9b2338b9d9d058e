/*
 * Saves an anchor distribution's settings and its three point sets, and restores them. The named
 * settings go through the inherited store by reflection, and the Tah, Tad and constructive Tah
 * positions become PunktItem lists only when PassRaster is Neutral or Ohne (placed by hand). On writing back, the positions
 * are replaced only if that raster check holds and the build number of the project version is 50
 * or more; otherwise the anchor keeps the positions it already had.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using TA2_Calculation;
using Ixlavio.Common.Geometrie;

namespace Isolink.Projekt
{
    [XmlRoot(ElementName = "Projekt", Namespace = "Isolink.Projekt", IsNullable = false)]
	public class AnkerItem : EigenschaftenBasic
	{
		/// <summary>
		/// Holds the Tah positions in their original order, one PunktItem per PunktS.
		/// </summary>
		private List<PunktItem> _tahItemListe;
		public List<PunktItem> TahPositionenListe
		{
			get { return _tahItemListe; }
			set { _tahItemListe = value; }
		}

		private List<PunktItem> _tadItemListe;
		public List<PunktItem> TadPositionenListe
		{
			get { return _tadItemListe; }
			set { _tadItemListe = value; }
		}

		private List<PunktItem> _tahKonstruktivItemListe;
		public List<PunktItem> TahPositionenKonstruktivListe
		{
			get { return _tahKonstruktivItemListe; }
			set { _tahKonstruktivItemListe = value; }
		}

		public AnkerItem()
		{
			// PassRaster is set from the store before WriteInto checks it for Neutral or Ohne.
			EigenschaftenKeysArray = new string[] { "Bezeichnung", "NeigungsbereichVon", "NeigungsbereichBis", "ZugKraftTreppen", "KmSchubdrehSchrauben", "QkD", "StandardQku", "zugkraefte", "EntwurfsNeigung", "Bemessung", "FelderFestgelegtX", "FelderFestgelegtY",
				"PassRaster", "MinXedR", "MinXedL", "MinYedO", "MinYedU", "MinAbstTaH", "MinAbstTaD" };

			TahPositionenListe = new List<PunktItem>();
			TadPositionenListe = new List<PunktItem>();
			TahPositionenKonstruktivListe = new List<PunktItem>();
		}

		/// <summary>
		/// Fills with data from obj
		/// </summary>
		/// <param name="anker"></param>
		public void ReadFrom(Ankerverteilung anker)
		{
			Name = anker.Bezeichnung;

			foreach (string x in EigenschaftenKeysArray)
			{
				object value = anker.GetType().GetProperty(x).GetValue(anker);
				if (value != null)
				{
					Eigenschaften[x] = value;
				}
			}


			// For any other raster the three lists stay empty, so no positions are saved.
			if (anker.PassRaster == TA2.RasterTyp.Neutral || anker.PassRaster == TA2.RasterTyp.Ohne)
			{
				for (int i = 0; i < anker.TahPositionen.Count; i++)
				{
					PunktItem nPunktItem = new PunktItem();
					PunktS vPunktS = anker.TahPositionen[i];
					// The PunktS is copied into a CAD Punkt so that PunktItem, which reads only
					// that type, can store its coordinates.
					Cadida.CAD.EngineDWG.Elemente.Punkt nPunkt = new Cadida.CAD.EngineDWG.Elemente.Punkt(vPunktS.X, vPunktS.Y, vPunktS.Z);
					nPunktItem.ReadFrom(nPunkt);
					TahPositionenListe.Add(nPunktItem);
				}
				for (int i = 0; i < anker.TadPositionen.Count; i++)
				{
					PunktItem nPunktItem = new PunktItem();
					PunktS vPunktS = anker.TadPositionen[i];
					Cadida.CAD.EngineDWG.Elemente.Punkt nPunkt = new Cadida.CAD.EngineDWG.Elemente.Punkt(vPunktS.X, vPunktS.Y, vPunktS.Z);
					nPunktItem.ReadFrom(nPunkt);
					TadPositionenListe.Add(nPunktItem);
				}
				for (int i = 0; i < anker.TahPositionenKonstruktiv.Count; i++)
				{
					PunktItem nPunktItem = new PunktItem();
					PunktS vPunktS = anker.TahPositionenKonstruktiv[i];
					Cadida.CAD.EngineDWG.Elemente.Punkt nPunkt = new Cadida.CAD.EngineDWG.Elemente.Punkt(vPunktS.X, vPunktS.Y, vPunktS.Z);
					nPunktItem.ReadFrom(nPunkt);
					TahPositionenKonstruktivListe.Add(nPunktItem);
				}
			}
		}

		/// <summary>
		/// Writes content to obj
		/// </summary>
		/// <param name="anker"></param>
		public void WriteInto(Ankerverteilung anker)
		{
			foreach (string x in EigenschaftenKeysArray)
			{
				Eigenschaften.TryGetValue(x, out object value);
				if (value != null)
				{
					anker.GetType().GetProperty(x).SetValue(anker, value);
				}
			}

			if (anker.PassRaster == TA2.RasterTyp.Neutral || anker.PassRaster == TA2.RasterTyp.Ohne)
			{


				// --------------------------------------------------------------------------------
				// Dieser Code ist notwendig, damit alle (früheren) ProjektDateien und die Unittests funktionieren
				// Wird dieser Code ausgeschalten, so kommt es in (früheren) ProjektDateien und in den Unittests71 zu Fehlern 

				string PL_Version = Einstellungen.Projekt.Version;
				// The version needs at least four dot-separated parts, because index 3 is read
				// without a length check. A fourth part of 57 passes the test below, while 12
				// leaves the positions unchanged.
				string[] PL_Version_Zahl = PL_Version.Split('.');
				int PL_Version_Build;
				bool PL_IstVersionOk;

				// If the fourth part is not an integer, TryParse fails and the anchor keeps its
				// positions.
				PL_IstVersionOk = int.TryParse(PL_Version_Zahl[3], out PL_Version_Build);
				if (PL_IstVersionOk == true)
				{
					if (PL_Version_Build >= 50)
					{
						// --------------------------------------------------------------------------------

						anker.TahPositionen.Clear();
						// Clearing all three lists before adding makes the saved points replace
						// the anchor's positions rather than extend them.
						anker.TadPositionen.Clear();
						anker.TahPositionenKonstruktiv.Clear();

						for (int i = 0; i < TahPositionenListe.Count; i++)
						{
							// Each saved point goes back through a CAD Punkt and is then copied
							// into a new PunktS, which reverses the conversion in ReadFrom.
							Cadida.CAD.EngineDWG.Elemente.Punkt nPunkt = new Cadida.CAD.EngineDWG.Elemente.Punkt();
							TahPositionenListe[i].WriteInto(ref nPunkt);
							PunktS vPunktS = new PunktS(nPunkt.X, nPunkt.Y, nPunkt.Z);
							anker.TahPositionen.Add(vPunktS);
						}
						for (int i = 0; i < TadPositionenListe.Count; i++)
						{
							Cadida.CAD.EngineDWG.Elemente.Punkt nPunkt = new Cadida.CAD.EngineDWG.Elemente.Punkt();
							TadPositionenListe[i].WriteInto(ref nPunkt);
							PunktS vPunktS = new PunktS(nPunkt.X, nPunkt.Y, nPunkt.Z);
							anker.TadPositionen.Add(vPunktS);
						}
						for (int i = 0; i < TahPositionenKonstruktivListe.Count; i++)
						{
							Cadida.CAD.EngineDWG.Elemente.Punkt nPunkt = new Cadida.CAD.EngineDWG.Elemente.Punkt();
							TahPositionenKonstruktivListe[i].WriteInto(ref nPunkt);
							PunktS vPunktS = new PunktS(nPunkt.X, nPunkt.Y, nPunkt.Z);
							anker.TahPositionenKonstruktiv.Add(vPunktS);
						}

						// --------------------------------------------------------------------------------
					}
				}

				// --------------------------------------------------------------------------------
			}
		}
	}
}
