/*
 * Position converts one wall position between the calculation's PositionsDaten and editable item
 * objects that can be stored as XML. Scalar settings travel by reflection over a fixed key list
 * into the inherited Eigenschaften store. The load bearing layer and the item lists for facing
 * layers, load combinations, anchor layouts, openings and reinforcements are converted by each
 * item's own ReadFrom and WriteInto. ReadFrom fills this object from calculation data, and
 * WriteInto pushes it back, rebuilding the calculation lists.
 */
using Sollavex.Gemeinsam.Basis.Einstellung;
using System.Collections.Generic;
using System.Xml.Serialization;
using TA2_Calculation;


namespace Isolink.Projekt
{
	[XmlRoot("Projekt", Namespace = "Isolink.Projekt", IsNullable = false)]
	public class Position : EigenschaftenBasic
	{
		#region Felder und Properties

		public TragschichtItem Tragschicht { get; set; }
		public List<VorsatzschichtItem> VorsatzschichtnListe { get; set; }
		public List<EWKItem> EWKListe { get; set; }
		public List<AnkerItem> AVListe { get; set; }
		public List<OeffnungItem> OeffnungenListe { get; set; }
		public List<VerstaerkungItem> VerstaerkungenListe { get; set; }

		#endregion


		#region Konstruktoren

		public Position()
		{
			// Each key is taken with nameof from PositionsDaten, so ReadFrom and WriteInto can
			// look up a property of that exact name by reflection; a key added here needs a
			// matching PositionsDaten property.
			EigenschaftenKeysArray = new[]
			{
				nameof(PositionsDaten.ItemName),
				nameof(PositionsDaten.Bezeichnung),
				nameof(PositionsDaten.Nutzungsklasse),
				nameof(PositionsDaten.NachweisArt),
				nameof(PositionsDaten.BrandbeanspruchungTyp),
				nameof(PositionsDaten.BrandbeanspruchungKonstruktionTyp),
				nameof(PositionsDaten.BrandbeanspruchungDurch),
				nameof(PositionsDaten.NachweisBlechbeulenRechnerisch),
				nameof(PositionsDaten.AbbrandZahlenwert),
				nameof(PositionsDaten.EffektiveDickeDStatus),
				nameof(PositionsDaten.EffektiveDickeD),
				nameof(PositionsDaten.KopfbolzenDurchmesser),
				nameof(PositionsDaten.EWKAnzahl),
				nameof(PositionsDaten.VorsatzschichtenAnzahl),
				nameof(PositionsDaten.Ergebnisnummer),
				nameof(PositionsDaten.InsertTime),
				nameof(PositionsDaten.ItemNum), nameof(PositionsDaten.ItemRem), nameof(PositionsDaten.ItemNorm),
				nameof(PositionsDaten.IstSandwich), nameof(PositionsDaten.IstGestuetzt), nameof(PositionsDaten.DickeVorsatz),
				nameof(PositionsDaten.DickeDaemm), nameof(PositionsDaten.DickeOrtbeton), nameof(PositionsDaten.EinbindetiefeTs),
				nameof(PositionsDaten.EinbindetiefeVs), nameof(PositionsDaten.EinbindeTiefeManuell), nameof(PositionsDaten.BetonVorsatz),
				nameof(PositionsDaten.BetonTrag), nameof(PositionsDaten.BetonOrtbeton), nameof(PositionsDaten.Daemmstoff)
			};

			// The layer and all lists start out non-null, so ReadFrom and WriteInto can use them
			// at once without null checks.
			Tragschicht = new TragschichtItem();
			VorsatzschichtnListe = new List<VorsatzschichtItem>();
			EWKListe = new List<EWKItem>();
			AVListe = new List<AnkerItem>();
			OeffnungenListe = new List<OeffnungItem>();
			VerstaerkungenListe = new List<VerstaerkungItem>();
		}

		#endregion


		#region Methoden

		public void ReadFrom(PositionsDaten posData)
		{
			Name = posData.ItemName;
			foreach (string key in EigenschaftenKeysArray)
			{
				// Null values are skipped, so an entry already held in Eigenschaften stays in
				// place when the calculation data has no value for that key.
				object wert = posData.GetType().GetProperty(key).GetValue(posData);
				if (wert != null)
					Eigenschaften[key] = wert;
			}

			Tragschicht.ReadFrom(posData.Tragschicht);
			for (int i = 0; i < posData.Vorsatzschichten.Count; i++)
			{
				VorsatzschichtItem viewItem = new VorsatzschichtItem();
				// Facing layers get the whole PositionsDaten as well as their own layer data,
				// unlike the other items.
				viewItem.ReadFrom(posData.Vorsatzschichten[i], posData);
				VorsatzschichtnListe.Add(viewItem);
			}

			for (int i = 0; i < posData.Einwirkungskombinationen.Count; i++)
			{
				EWKItem viewItem = new EWKItem();
				viewItem.ReadFrom(posData.Einwirkungskombinationen[i]);
				EWKListe.Add(viewItem);
			}

			for (int i = 0; i < posData.Ankeranordnungen.Count; i++)
			{
				AnkerItem viewItem = new AnkerItem();
				Ankerverteilung av = posData.Ankeranordnungen[i];
				viewItem.ReadFrom(av);
				AVListe.Add(viewItem);
			}

			for (int i = 0; i < posData.Oeffnungen.Count; i++)
			{
				OeffnungItem viewItem = new OeffnungItem();
				viewItem.ReadFrom(posData.Oeffnungen[i]);
				OeffnungenListe.Add(viewItem);
			}

			for (int i = 0; i < posData.Verstaerkungen.Count; i++)
			{
				VerstaerkungItem viewItem = new VerstaerkungItem();
				viewItem.ReadFrom(posData.Verstaerkungen[i]);
				VerstaerkungenListe.Add(viewItem);
			}
		}

		public void WriteInto(ref PositionsDaten posData)
		{
			foreach (string key in EigenschaftenKeysArray)
			{
				Eigenschaften.TryGetValue(key, out object wert);
				// As in ReadFrom, a null value leaves the calculation property unchanged instead
				// of clearing it.
				if (wert != null)
					posData.GetType().GetProperty(key).SetValue(posData, wert);
			}

			Tragschicht.WriteInto(posData.Tragschicht);

			// Load combinations, anchor layouts, facing layers, openings and reinforcements are
			// cleared and then rebuilt from the item lists, so their order follows the lists here.
			posData.Einwirkungskombinationen.Clear();
			for (int i = 0; i < EWKListe.Count; i++)
			{
				EWK viewItem = new EWK();
				EWKListe[i].WriteInto(viewItem);
				posData.Einwirkungskombinationen.Add(viewItem);
			}

			posData.Ankeranordnungen.Clear();
			for (int i = 0; i < AVListe.Count; i++)
			{
				Ankerverteilung viewItem = new Ankerverteilung();
				AVListe[i].WriteInto(viewItem);
				posData.Ankeranordnungen.Add(viewItem);
			}

			posData.Vorsatzschichten.Clear();
			for (int i = 0; i < VorsatzschichtnListe.Count; i++)
			{
				Vorsatzschicht viewItem = new Vorsatzschicht();
				// The layer is passed by ref together with posData, after combinations and anchor
				// layouts have already been written into posData.
				VorsatzschichtnListe[i].WriteInto(ref viewItem, posData);
				posData.Vorsatzschichten.Add(viewItem);
			}

			posData.Oeffnungen.Clear();
			for (int i = 0; i < OeffnungenListe.Count; i++)
			{
				// Starts as null and is passed by ref, so whatever the item's WriteInto leaves in
				// this variable is what gets added.
				Oeffnung viewItem = null;
				OeffnungenListe[i].WriteInto(ref viewItem);
				posData.Oeffnungen.Add(viewItem);
			}

			posData.Verstaerkungen.Clear();
			for (int i = 0; i < VerstaerkungenListe.Count; i++)
			{
				Verstaerkung viewItem = null;
				VerstaerkungenListe[i].WriteInto(ref viewItem);
				posData.Verstaerkungen.Add(viewItem);
			}
		}

		#endregion

	}
}
