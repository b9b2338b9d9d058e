/*
 * Mirrors one PositionsDaten in the CAD drawing and feeds the user's edits in the drawing back
 * into it. The constructor creates the layers and hooks up the Delete key and the CAD object
 * events. ZeichneNeu then clears the managed layers and redraws the Tragschicht, the
 * Vorsatzschichten with their openings and reinforcements, the anchors, the dimension chains, a
 * side view, a plan view and the centroid markers. The event handlers update the model and set
 * IstGeaendert, and _ignorEreignisse makes them return early while this class edits the drawing
 * itself. ReaktionTragschicht and ReaktionVorsatzschicht reconcile outlines and blocks in the
 * direction given by CadQuelle: Programm pushes model geometry into the drawing, while Cad copies
 * drawing geometry into the model. The event source, the selected object, the centroid block id
 * and the key-handler flag are static, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Cadida.CAD.EngineDWG.Ereignis;
using Cadida.CAD.EngineDWG.Elemente;
using Cadida.CAD.EngineDWG.Elemente.Eigenschaften;
using static Cadida.CAD.EngineDWG.Elemente.Eigenschaften.LinienStärke;
using Cadida.CAD.EngineDWG.Layerly;
using Ixlavio.Common.Geometrie;
using static System.Math;
using static System.String;
using ICadidaCad = TA2_Calculation.contracts.ICadidaCad;
using IBenennbar = TA2_Calculation.contracts.IBenennbar;
using TA2;

namespace TA2_Calculation
{
    internal class CADsteuernTA
    {
        /// <summary>
        /// ZeichneElement applies these line weights and colours to the outlines, and
        /// ZeichneBlockElement applies them to the opening and reinforcement blocks.
        /// </summary>
        internal Linienstärke LinieTrag = Linienstärke.Linie_0_20_mm;
        internal Linienstärke LinieVorsatz = Linienstärke.Linie_0_20_mm;
        internal Farbe FarbeTrag = new Farbe(108,117,125);
        internal Farbe FarbeVorsatz = new Farbe(0,72,126);
        /// <summary>
        /// Holds the id only while a picked polyline is copied into a new Vorsatzschicht; it is
        /// reset to an empty ObjektID right afterwards.
        /// </summary>
        internal ObjektID SelVorsatzPolygonId = new ObjektID();

        /// <summary>
        /// A single event source is shared by every instance; MeldeGlobalAb switches it off no
        /// matter which instance attached handlers.
        /// </summary>
        private static readonly ObjektEreignisse ObjEreignisse = new ObjektEreignisse();
        /// <summary>
        /// Set to each id seen in ObjektSelektieren; the Delete key removes whatever it holds at
        /// that moment.
        /// </summary>
        internal static ObjektID SelektiertesObjekt = new ObjektID();
        private ObjektID _aktuellerLayer;
        private Farbe _farbe;
        /// <summary>
        /// Set around this class's own drawing steps so that the handlers return early on events
        /// raised by those steps.
        /// </summary>
        private bool _ignorEreignisse;
        /// <summary>
        /// Static, so the KeyUp handler is attached once per process even when several instances
        /// are created.
        /// </summary>
        private static bool _keyUpGemeldet = false;

        /// <summary>
        /// Holds the first block reference named "SP", found once and reused by ZeichneSchwerpunkte
        /// for every Vorsatzschicht.
        /// </summary>
        internal static ObjektID SchwerPunktId = new ObjektID();

        /// <summary>
        /// The handlers change this model directly; it is also the source for every drawing method.
        /// </summary>
        internal PositionsDaten AktPosition;
        /// <summary>
        /// Set by ObjektAendern after an outline edit; the next selection event rebuilds the
        /// dimensions and views, and ZeichneNeu clears the flag.
        /// </summary>
        private bool _massKetteNeu;
        /// <summary>
        /// The layers must exist before ZeichneNeu runs, because each drawing method makes its
        /// layer current by name.
        /// </summary>
        internal CADsteuernTA(PositionsDaten position)
        {
            AktPosition = position;
            SetzeVoreinstellungen();
            ZeichneNeu();
        }
        /// <summary>
        /// Reads the drawn polylines through their ElemIds, not the model points, so the outlines
        /// must already be in the drawing. Z stays at PunktS.MaxValue, and with no polylines X and
        /// Y stay there too.
        /// </summary>
        private Punkt GetMinPkt() 
        {
            var minPkt = new Punkt(PunktS.MaxValue, PunktS.MaxValue, PunktS.MaxValue);
            foreach (var pkt in Polylinie3d.GibPunkte(AktPosition.Tragschicht.ElemId))
            {
                if (pkt.X < minPkt.X)
                {
                    minPkt.X = pkt.X;
                }
                if (pkt.Y < minPkt.Y)
                {
                    minPkt.Y = pkt.Y;
                }
            }
            foreach (var v in AktPosition.Vorsatzschichten)
            {
                foreach (var pkt in Polylinie3d.GibPunkte(v.ElemId))
                {
                    if (pkt.X < minPkt.X)
                    {
                        minPkt.X = pkt.X;
                    }
                    if (pkt.Y < minPkt.Y)
                    {
                        minPkt.Y = pkt.Y;
                    }
                }
            }
            return minPkt;
        }

        /// <summary>
        /// Mirror of GetMinPkt: the largest X and Y over the drawn Tragschicht and Vorsatzschicht
        /// polylines, with Z left at PunktS.MinValue.
        /// </summary>
        private Punkt GetMaxPkt()
        {
            var maxPkt = new Punkt(PunktS.MinValue, PunktS.MinValue, PunktS.MinValue);
            foreach (var pkt in Polylinie3d.GibPunkte(AktPosition.Tragschicht.ElemId))
            {
                if (pkt.X > maxPkt.X)
                {
                    maxPkt.X = pkt.X;
                }
                if (pkt.Y > maxPkt.Y)
                {
                    maxPkt.Y = pkt.Y;
                }
            }
            foreach (var v in AktPosition.Vorsatzschichten)
            {
                foreach (var pkt in Polylinie3d.GibPunkte(v.ElemId))
                {
                    if (pkt.X > maxPkt.X)
                    {
                        maxPkt.X = pkt.X;
                    }
                    if (pkt.Y > maxPkt.Y)
                    {
                        maxPkt.Y = pkt.Y;
                    }
                }
            }
            return maxPkt;
        }

        /// <summary>
        /// Static handler on the Cad control's KeyUp; any key other than Delete is ignored, and
        /// after deleting, the selection slot is reset so a second Delete does nothing.
        /// </summary>
        internal static void TasteGedrueckt(object sender, KeyEventArgs args)
        {
            if (args.Key != Key.Delete)
            {
                return;
            }
            Objekt.Lösche(SelektiertesObjekt);
            SelektiertesObjekt = new ObjektID();
        }

        /// <summary>
        /// Sets millimetre units with zero decimals for the whole drawing.
        /// </summary>
        internal void SetzeVoreinstellungen()
        {
            Zeichnung.IstLinienStärkeAngezeigt = true;
            Zeichnung.Einheitstyp = Zeichnung.EinheitsTypen.Millimeter;
            Zeichnung.Genauigkeit = 0;

            // Runs only on the first call in the process; the drawing must contain at least one
            // "SP" block reference, otherwise First throws. The reference is moved to the origin.
            if (SchwerPunktId.IstNull)
            {
                SchwerPunktId = Block.GibAlleBlockReferenzenIDs("SP").First();
                Block.Verschiebe(SchwerPunktId, new Punkt());
            }

            // Searches the open windows for the main window and attaches to its element named
            // "Cad"; the flag is set even when no such element is found, so no later retry
            // happens.
            if (!_keyUpGemeldet)
            {
                foreach (Window window in Application.Current.Windows) 
                {
                    if (Application.Current.MainWindow == window)
                    {
                        if (window?.FindName("Cad") is FrameworkElement ctlCad)
                        {
                            ctlCad.KeyUp += TasteGedrueckt;
                        }
                    }
                }
                _keyUpGemeldet = true;
            }

            // Pruefen, ob die Ebenen bereits vorhanden sind.
            if (!Layer.GibNamen().Contains("LayerVorsatzschicht"))
            {
                // ErzeugeLayer also makes each new layer current, but every drawing method sets
                // its own layer before drawing, so this leaves no lasting effect.
                ErzeugeLayer("LayerVorsatzschicht");
            }
            if (!Layer.GibNamen().Contains("LayerTragschicht"))
            {
                ErzeugeLayer("LayerTragschicht");
            }
            if (!Layer.GibNamen().Contains("LayerBemaßung"))
            {
                ErzeugeLayer("LayerBemaßung");
            }
            if (!Layer.GibNamen().Contains("LayerBemaßungAnker"))
            {
                ErzeugeLayer("LayerBemaßungAnker");
            }
            if (!Layer.GibNamen().Contains("LayerSeitenanscht"))
            {
                ErzeugeLayer("LayerSeitenanscht");
            }
            if (!Layer.GibNamen().Contains("LayerDraufsicht"))
            {
                ErzeugeLayer("LayerDraufsicht");
            }
            if (!Layer.GibNamen().Contains("LayerTah"))
            {
                ErzeugeLayer("LayerTah");
            }
            if (!Layer.GibNamen().Contains("LayerTad"))
            {
                ErzeugeLayer("LayerTad");
            }

            // The constructor's ZeichneNeu detaches and reattaches these handlers, so exactly one
            // set of handlers stays attached after construction.
            MeldeEreignisse();
        }

        /// <summary>
        /// C# events add a handler again on each +=, so calling this twice without
        /// MeldeEreignisseAb in between makes each event reach the handlers twice.
        /// </summary>
        internal void MeldeEreignisse()
        {
            ObjEreignisse.ObjektGelöschtEreignis += ObjektGeloescht;
            ObjEreignisse.ObjektHinzugefügtEreignis += ObjektHinzugefuegt;
            ObjEreignisse.ObjektSelektiertEreignis += ObjektSelektieren;
            ObjEreignisse.ObjektGeändertEreignis += ObjektAendern;
            ObjEreignisse.MeldeEventsAn();
        }

        /// <summary>
        /// Detaches exactly the handlers this instance attached and stops the shared event source.
        /// </summary>
        internal void MeldeEreignisseAb()
        {
            ObjEreignisse.ObjektGelöschtEreignis -= ObjektGeloescht;
            ObjEreignisse.ObjektHinzugefügtEreignis -= ObjektHinzugefuegt;
            ObjEreignisse.ObjektSelektiertEreignis -= ObjektSelektieren;
            ObjEreignisse.ObjektGeändertEreignis -= ObjektAendern;
            ObjEreignisse.MeldeEventsAb();
        }

        /// <summary>
        /// Only stops event delivery; the handlers stay attached to the static source.
        /// </summary>
        internal static void MeldeGlobalAb()
        {
            ObjEreignisse.MeldeEventsAb();
        }

        //Neues Objekt wurde in der Zeichnung erstellt
        private void ObjektHinzugefuegt(ObjektID objId)
        {
            // Ignores objects created by this class and every addition once the Tragschicht has
            // been deleted from the drawing.
            if (_ignorEreignisse)
            {
                return;
            }
            if (!IstAktuellImCad())
            {
                return;
            }
            _aktuellerLayer = Layer.GibAktuellen();
            _farbe = new Farbe(Farbe.Farbtyp.DurchLayerBestimmt);
            // While no temporary Vorsatzschicht is pending, each newly drawn Polylinie3d is
            // deleted at once, so the user can draw such outlines only while AktPosition.VsTemp is
            // set.
            if(AktPosition.VsTemp == null && Polylinie3d.IstPolylinie3d(objId))
            {
                Zeichnung.SelektiereKeine();
                Objekt.Lösche(objId);
            }
        }

        //Objekt wurde gelöscht
        internal void ObjektGeloescht(ObjektID objId)
        {
            // There is no IstAktuellImCad check here, because the deletion of the Tragschicht
            // itself has to be handled.
            if (_ignorEreignisse)
            {
                return;
            }
            _aktuellerLayer = Layer.GibAktuellen();
            _farbe = new Farbe(Farbe.Farbtyp.DurchLayerBestimmt);
            // A deleted Tragschicht is restored from the model by a full redraw; the model itself
            // is unchanged, so IstGeaendert is cleared.
            if (AktPosition.Tragschicht.ElemId == objId)
            {
                //Den Nachfolgenden Schritt ohne Eventhandler ausfuehren.
                AktPosition.IstGeaendert = false;
                _ignorEreignisse = true;
                ZeichneNeu();
                _ignorEreignisse = false;
                return;
            }
            // Drops any Tragschicht opening whose block was the deleted object.
            AktPosition.Tragschicht.Oeffnungen.RemoveAll(oeff => oeff.ElemId == objId);
            if (AktPosition.Tragschicht.Oeffnungen == null)
            {
                AktPosition.Tragschicht.Oeffnungen = new List<Oeffnung>();
            }
            // A deleted Vorsatzschicht outline empties that Vorsatzschicht object before removing
            // it from the list, so other holders of a reference see an empty layer; a full redraw
            // follows.
            if (AktPosition.Vorsatzschichten.Any(vs => vs.ElemId == objId))
            {
                // ToList takes a snapshot, so the loop does not run over a live query on the list
                // that is changed right after it.
                foreach (Vorsatzschicht vs in AktPosition.Vorsatzschichten.Where(vs => vs.ElemId == objId).ToList())
                {
                    vs.Umrisspunkte = new Umriss();
                    vs.SetzeErgebnisseZurueck();
                    vs.Bezeichnung = Empty;
                    vs.Oeffnungen = new List<Oeffnung>();
                    vs.Verstaerkungen = new List<Verstaerkung>();
                }
                AktPosition.Vorsatzschichten.RemoveAll(vs => vs.ElemId == objId);
                if (AktPosition.Vorsatzschichten == null)
                {
                    AktPosition.Vorsatzschichten = new List<Vorsatzschicht>();
                }
                AktPosition.IstGeaendert = true;
                _ignorEreignisse = true;
                ZeichneNeu();
                _ignorEreignisse = false;
            }
            // Each remaining Vorsatzschicht drops openings and reinforcements with this id;
            // IstGeaendert is set for any deletion while at least one Vorsatzschicht exists,
            // whether anything matched or not.
            foreach (Vorsatzschicht v in AktPosition.Vorsatzschichten)
            {
                v.Oeffnungen.RemoveAll(oeff => oeff.ElemId == objId);
                if (v.Oeffnungen == null)
                {
                    v.Oeffnungen = new List<Oeffnung>();
                }
                v.Verstaerkungen.RemoveAll(vers => vers.ElemId == objId);
                if (v.Verstaerkungen == null)
                {
                    v.Verstaerkungen = new List<Verstaerkung>();
                }
                AktPosition.IstGeaendert = true;
            }
            // The position keeps its own opening and reinforcement lists, which are cleaned the
            // same way.
            AktPosition.Oeffnungen.RemoveAll(oeff => oeff.ElemId == objId);
            AktPosition.Verstaerkungen.RemoveAll(vers => vers.ElemId == objId);
            // Anchor blocks are found through the ObjektID that ZeichneThermoankerTah or
            // ZeichneThermoankerTad stored on each point; the first match ends the handler.
            foreach (Vorsatzschicht v in AktPosition.Vorsatzschichten)
            {
                if (v.Tah.Positionen.Any(pkt => pkt.ObjektID == objId))
                {
                    AktPosition.IstGeaendert = true;
                    // Only with RasterTyp.Ohne are the manual positions in AnkerRaster changed;
                    // for other grid types the deletion just marks the position as changed.
                    if(v.AnkerRaster.PassRaster != RasterTyp.Ohne)
                    {
                        return;
                    }
                    var pktAnker = v.Tah.Positionen.First(pkt => pkt.ObjektID == objId);
                    // Remove receives a freshly built PunktS with Z 0, so it finds the stored
                    // entry only if PunktS compares by coordinates.
                    v.AnkerRaster.TahPositionen.Remove(new PunktS(pktAnker.X, pktAnker.Y, 0));
                    AktPosition.IstGeaendert = true;
                    return;
                }
                if (v.Tad.Positionen.Any(pkt => pkt.ObjektID == objId))
                {
                    AktPosition.IstGeaendert = true;
                    if (v.AnkerRaster.PassRaster != RasterTyp.Ohne)
                    {
                        return;
                    }
                    var pktAnker = v.Tad.Positionen.First(pkt => pkt.ObjektID == objId);
                    v.AnkerRaster.TadPositionen.Remove(new PunktS(pktAnker.X, pktAnker.Y, 0));
                    AktPosition.IstGeaendert = true;
                    return;
                }
            }
        }

        //Item wurde selektiert
        private void ObjektSelektieren(List<ObjektID> objektIdListe)
        {
            // A selection of more than one object is cleared and nothing else happens, so the
            // refresh and the pick below only see single selections.
            if (objektIdListe.Count > 1)
            {
                Zeichnung.SelektiereKeine();
                return;
            }
            // Runs before the IstAktuellImCad check. The dimension, view and anchor-dimension
            // layers are cleared and redrawn with events ignored, while the outlines, blocks and
            // anchors stay as they are.
            if (_massKetteNeu)
            {
                _ignorEreignisse = true;

                Zeichnung.SelektiereKeine();
                Objekt.Lösche("LayerBemaßung");
                Objekt.Lösche("LayerSeitenanscht");
                Objekt.Lösche("LayerDraufsicht");
                Objekt.Lösche("LayerBemaßungAnker");
                ZeichneBemaßung();
                ZeichneWandSeitenansicht();
                ZeichneWandDraufsicht();
                ZeichneBemaßungAnker();

                Zeichnung.ZoomAlles();
                _massKetteNeu = false;
                _ignorEreignisse = false;
            }
            if (!IstAktuellImCad())
            {
                return;
            }
            if (objektIdListe.Count <= 0)
            {
                return;
            }
            if (objektIdListe.Aggregate(Empty, (current, objektId) => current + (string) objektId + "  ").Length <= 0)
            {
                return;
            }
            // A closed polyline picked on LayerVorsatzschicht becomes a new Vorsatzschicht, but
            // only while AktPosition.VsTemp is set and only if the selection is not already the
            // outline of an existing Vorsatzschicht.
            foreach (var objektId in objektIdListe)
            {
                SelektiertesObjekt = objektId;
                if (Layer.GibNameVonObjekt(SelektiertesObjekt) != "LayerVorsatzschicht")
                {
                    continue;
                }
                foreach (var id in objektIdListe)
                {
                    if (AktPosition.Vorsatzschichten.Any(vs => vs.ElemId == id))
                    {
                        return;
                    }
                }
                if(AktPosition.VsTemp == null)
                {
                    return;
                }
                foreach (var id in objektIdListe)
                {
                    if (Polylinie3d.IstPolylinieGeschlossen(id))
                    {
                        // A copy of the picked polyline is drawn in FarbeVorsatz on the same
                        // layer, and the new Vorsatzschicht takes its points; the redraw that
                        // follows replaces every managed object with new ones.
                        SelVorsatzPolygonId = Polylinie3d.FügeEin(Polylinie3d.GibPunkte(id), Layer.GibIDVonObjekt(id), FarbeVorsatz);
                        var vs = new Vorsatzschicht{Umrisspunkte = new Umriss(Polylinie3d.GibPunkte(SelVorsatzPolygonId))};
                        AktPosition.FügeHinzuVorsatzschicht(ref vs);
                        SelVorsatzPolygonId = new ObjektID();
                        _ignorEreignisse = true;
                        AktPosition.IstGeaendert = true;
                        ZeichneNeu();
                        _ignorEreignisse = false;
                        return;
                    }
                }
            }
        }

        //Items haben sich veraendert
        private void ObjektAendern(ObjektID objId)
        {
            if (_ignorEreignisse)
            {
                return;
            }
            if (!IstAktuellImCad())
            {
                return;
            }
            // Objects that are already deleted are left to ObjektGeloescht.
            if (objId.IstGelöscht)
            {
                return;
            }
            _aktuellerLayer = Layer.GibAktuellen();
            _farbe = new Farbe(Farbe.Farbtyp.DurchLayerBestimmt);
            // Only the layer of the changed object decides the reaction; objects on other layers,
            // such as dimensions or the views, are ignored.
            switch (Layer.GibNameVonObjekt(objId))
            {
                // The changed outline is not read here; the flag only schedules the dimension
                // refresh for the next selection, and ReaktionTragschicht with CadQuelle.Cad is
                // what copies the new points into the model.
                case "LayerTragschicht":
                    _massKetteNeu = true;
                    break;

                // While AktPosition.VsTemp is set, edits on this layer do not schedule the
                // refresh.
                case "LayerVorsatzschicht":
                    if (AktPosition.VsTemp == null)
                    {
                        _massKetteNeu = true;
                    }
                    break;

                // A moved Tah block is matched to its model point by ObjektID. Only with
                // RasterTyp.Ohne is the move kept, by swapping the entry in TahPositionen and
                // moving the model point; for other grid types it only marks the position as
                // changed.
                case "LayerTah":
                    foreach (var v in AktPosition.Vorsatzschichten)
                    {
                        foreach (var pkt in v.Tah.Positionen)
                        {
                            if (pkt.ObjektID == objId)
                            {
                                var pktNeu = Block.GibEinfügePunkt(objId);
                                // An unmoved block skips to the next point; break after a match
                                // leaves only the inner loop, so the other Vorsatzschichten are
                                // still searched.
                                if (pkt == pktNeu)
                                {
                                    continue;
                                }
                                if (v.AnkerRaster.PassRaster == RasterTyp.Ohne)
                                {
                                    v.AnkerRaster.TahPositionen.Remove(new PunktS(pkt.X, pkt.Y, 0));
                                    v.AnkerRaster.TahPositionen.Add(new PunktS(pktNeu.X, pktNeu.Y, 0));
                                    pkt.X = pktNeu.X;
                                    pkt.Y = pktNeu.Y;
                                }
                                AktPosition.IstGeaendert = true;
                                break;
                            }
                        }
                    }
                    break;

                // Tad blocks are handled the same way, using TadPositionen.
                case "LayerTad":
                    foreach (var v in AktPosition.Vorsatzschichten)
                    {
                        foreach (var pkt in v.Tad.Positionen)
                        {
                            if (pkt.ObjektID == objId)
                            {
                                var pktNeu = Block.GibEinfügePunkt(objId);
                                if (pkt == pktNeu)
                                {
                                    continue;
                                }
                                if (v.AnkerRaster.PassRaster == RasterTyp.Ohne)
                                {
                                    v.AnkerRaster.TadPositionen.Remove(new PunktS(pkt.X, pkt.Y, 0));
                                    v.AnkerRaster.TadPositionen.Add(new PunktS(pktNeu.X, pktNeu.Y, 0));
                                    pkt.X = pktNeu.X;
                                    pkt.Y = pktNeu.Y;
                                }
                                AktPosition.IstGeaendert = true;
                                break;
                            }
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Clears everything on the eight layers this class draws on; the centroid blocks live on
        /// LayerVorsatzschicht and go with it.
        /// </summary>
        internal void AllesLoeschen()
        {
            Zeichnung.SelektiereKeine();
            Objekt.Lösche("LayerTragschicht");
            Objekt.Lösche("LayerVorsatzschicht");
            Objekt.Lösche("LayerBemaßung");
            Objekt.Lösche("LayerBemaßungAnker");
            Objekt.Lösche("LayerSeitenanscht");
            Objekt.Lösche("LayerDraufsicht");
            Objekt.Lösche("LayerTah");
            Objekt.Lösche("LayerTad");
        }

        internal void AllesZeichnen()
        {
            // ZeichneTragschicht drops the openings shared with a Vorsatzschicht from the
            // Tragschicht list, and ZeichneVorsatzschichten appends them again, so swapping these
            // two calls would leave them out of the list. The later methods read extents through
            // GetMinPkt and GetMaxPkt, so the outlines must be drawn first.
            ZeichneTragschicht();
            ZeichneVorsatzschichten();
            ZeichneThermoankerTah();
            ZeichneThermoankerTad();
            ZeichneBemaßung();
            ZeichneWandSeitenansicht();
            ZeichneWandDraufsicht();
            ZeichneBemaßungAnker();
            ZeichneSchwerpunkte();

            // Puts the Tragschicht outline at the back so the Vorsatzschicht outlines and blocks
            // are drawn over it.
            Sortierung.SetzeReihenfolge(AktPosition.Tragschicht.ElemId, Sortierung.Reihenfolge.GanzHinten);
            Zeichnung.ZoomAlles();
        }

        internal void SetzeZeichnungsAbmessungen()
        {
            Punkt pktMax = GetMaxPkt();
            Punkt pktMin = GetMinPkt();
            // The size comes from the drawn extents; for example, polylines spanning x 0 to 6000
            // and y -100 to 2900 give 6000 by 3000.
            AktPosition.EigentlicheBreite = Abs(pktMax.X - pktMin.X);
            AktPosition.EigentlicheHoehe = Abs(pktMax.Y - pktMin.Y);
        }

        //Methode zum neu Erzeugen aller Bauteile.
        internal void ZeichneNeu()
        {
            // Events are switched off before hundreds of objects are deleted and drawn, and are
            // switched on again afterwards. The model is then asked to refresh its element lists
            // with CadQuelle.Cad, after every ElemId has been replaced.
            MeldeEreignisseAb();
            MeldeGlobalAb();
            AllesLoeschen();
            AllesZeichnen();
            SetzeZeichnungsAbmessungen();
            MeldeEreignisse();
            AktPosition.ElementListenAktualisieren(CadQuelle.Cad);
            // Cleared because the full redraw has already rebuilt the dimensions and views.
            _massKetteNeu = false;
        }

        //Reaktion des Programms, wenn die Tragschicht im Cad gezeichnet wurde
        internal bool ReaktionTragschicht(CadQuelle quelle)
        {
            bool aenderung = false;
            // A Tragschicht with no id or a deleted one is reported as a change (true) without
            // checking anything further.
            if (AktPosition.Tragschicht.ElemId.IstNull || AktPosition.Tragschicht.ElemId.IstGelöscht)
            {
                return true;
            }
            //Master Umrisspunkte behandeln.
            if (ReaktionUmriss(AktPosition.Tragschicht, quelle))
            {
                aenderung = true;
            }
            //Originale Oeffnungen behandeln
            if (AktPosition.Tragschicht.Oeffnungen != null && AktPosition.Tragschicht.Oeffnungen.Count > 0)
            {
                // With CadQuelle.Programm the openings shared with a Vorsatzschicht are removed
                // first; ReaktionVorsatzschicht redraws them and adds them back with both parent
                // ids.
                if (quelle == CadQuelle.Programm)
                    AktPosition.Tragschicht.Oeffnungen.RemoveAll(toeff => toeff.Zuweisung == SchichtZuweisung.TragUndVorsatzschicht);

                // Every opening is processed even after a change has been found, so all of them
                // are pushed or read in one pass.
                foreach (var oeffnung in AktPosition.Tragschicht.Oeffnungen)
                {
                    if (ReaktionBlockElement(oeffnung, quelle))
                    {
                        aenderung = true;
                    }
                }
            }
            return aenderung;
        }

        //Reaktion des Programms, wenn ein Blockelement im Cad geändert wird
        private bool ReaktionBlockElement(ICadidaCad block, CadQuelle quelle)
        {
            switch (quelle)
            {
                // Draws a new block at the model position in FarbeTrag and LinieTrag, without the
                // opening marker, for any element passed in, and then deletes the old block; this
                // case always reports a change.
                case CadQuelle.Programm:
                    // The old id is kept because ZeichneBlockElement overwrites ElemId with the
                    // new block.
                    var alteId = block.ElemId;
                    ZeichneBlockElement(block, ((IBenennbar) block).Bezeichnung, FarbeTrag, LinieTrag, false);
                    Zeichnung.SelektiereKeine();
                    Objekt.Lösche(alteId);
                    return true;

                case CadQuelle.Cad:
                    // ZeichneBlockElement puts each block's insertion point at the element's
                    // Minxy, so a different insertion point means the block was moved in the
                    // drawing.
                    var curMinPkt = Block.GibEinfügePunkt(block.ElemId);
                    if (block.Minxy == curMinPkt)
                    {
                        return false;
                    }
                    // Every outline point is shifted by the move; for example, Minxy (100, 200)
                    // and an insertion point of (150, 180) shift each point by (+50, -20). Only
                    // the insertion point is read, not rotation or scale.
                    var pl = new List<Punkt>(block.Umrisspunkte.PunktenList.Count);
                    foreach (var pt in block.Umrisspunkte.PunktenList)
                    {
                        pl.Add(new Punkt(
                            pt.X + (curMinPkt.X - block.Minxy.X),
                            pt.Y + (curMinPkt.Y - block.Minxy.Y),
                            pt.Z + (curMinPkt.Z - block.Minxy.Z)));
                    }
                    block.Umrisspunkte.PunktenList = pl;
                    block.Aktualisiere();
                    return true;

                // Any other source reports a change without touching the element.
                default:
                    break;
            }
            return true;
        }

        private bool ReaktionUmriss(ICadidaCad um, CadQuelle quelle)
        {
            //Master Umrisspunkte behandeln.
            var curUmriss = Polylinie3d.GibPunkte(um.ElemId);
            // The drawn polyline may repeat its first point at the end; that duplicate is dropped
            // before the points are compared with the model outline.
            if (curUmriss[0] == curUmriss[curUmriss.Count - 1])
            {
                curUmriss.RemoveAt(curUmriss.Count - 1);
            }
            if (um.Umrisspunkte.ListIdentisch(curUmriss))
            {
                return false;
            }
            // The source is recorded on the outline before either branch runs.
            um.Umrisspunkte.Quelle = quelle;
            switch (quelle)
            {
                case CadQuelle.Programm:
                    {
                        //In diesem Fall muss die Anzeige im Cad auf den neusten Stand gebracht werden.
                        var newPktList = new List<Punkt>(um.Umrisspunkte.PunktenList);
                        // A copy of the model points is closed by repeating the first point before
                        // the polyline is moved; the model list itself stays unchanged.
                        if (newPktList[0] != newPktList[newPktList.Count - 1])
                        {
                            newPktList.Add(newPktList[0]);
                        }
                        Polylinie3d.Verschiebe(um.ElemId, newPktList);
                    }
                    break;

                case CadQuelle.Cad:
                    // Takes over the drawn points, already without the closing duplicate.
                    um.Umrisspunkte.PunktenList = curUmriss;
                    break;

                default:
                    break;
            }

            return true;
        }

        /// <summary>
        /// Only checks whether the Tragschicht was deleted; the handlers stop reacting once it is
        /// gone.
        /// </summary>
        internal bool IstAktuellImCad()
        {
            return !AktPosition.Tragschicht.ElemId.IstGelöscht;
        }

        //Reaktion des Programms, wenn eine Vorsatzschicht im Cad geändert wird
        internal bool ReaktionVorsatzschicht(CadQuelle quelle)
        {
            bool aenderung = false;
            //Anzahl Vorsatzschichten wurde geaendert?
            if (AktPosition.Vorsatzschichten == null || AktPosition.Vorsatzschichten.Count <= 0)
            {
                // Unlike ReaktionTragschicht, having no Vorsatzschichten is reported as no change.
                return false;
            }
            //Alle Vorsatzschichten durchlaufen.
            foreach (var v in AktPosition.Vorsatzschichten)
            {
                // The first Vorsatzschicht without a drawn id, or a deleted Tragschicht, returns
                // true at once, and the remaining Vorsatzschichten are not processed.
                if (v.ElemId.IstNull || AktPosition.Tragschicht.ElemId.IstGelöscht)
                {
                    return true;
                }
                //Master Umrisspunkte behandeln.
                if (ReaktionUmriss(v, quelle))
                {
                    aenderung = true;
                }
                //Originale Oeffnungen behandeln
                if (v.Oeffnungen != null && v.Oeffnungen.Count > 0)
                {
                    foreach (var oeff in v.Oeffnungen)
                    {
                        // An opening that no longer lies inside its Vorsatzschicht outline counts
                        // as a change and is skipped: it is not redrawn or re-parented, and with
                        // Programm a shared one is not added back to the Tragschicht.
                        if (!v.Umrisspunkte.Beinhaltet(oeff.Umrisspunkte))
                        {
                            aenderung = true;
                            continue;
                        }
                        if (ReaktionBlockElement(oeff, quelle))
                        {
                            aenderung = true;
                        }
                        if (quelle == CadQuelle.Programm)
                        {
                            // With Programm the parent ids are rebuilt, and shared openings are
                            // appended to the Tragschicht list; each such call appends again, so
                            // ReaktionTragschicht(Programm), which removes them, has to run first
                            // to avoid duplicates.
                            oeff.ParentIds = new List<ObjektID>{v.ElemId};
                            if (oeff.Zuweisung == SchichtZuweisung.TragUndVorsatzschicht)
                            {
                                oeff.ParentIds.Add(AktPosition.Tragschicht.ElemId);
                                AktPosition.Tragschicht.Oeffnungen.Add(oeff);
                            }
                        }
                    }
                }
                //Originale Verstaerkungen behandeln
                if (v.Verstaerkungen != null && v.Verstaerkungen.Count > 0)
                {
                    // Reinforcements are checked and pushed or read like the openings, but have no
                    // parent ids and no Tragschicht list.
                    foreach (var  vers in v.Verstaerkungen)
                    {
                        if (!v.Umrisspunkte.Beinhaltet(vers.Umrisspunkte))
                        {
                            aenderung = true;
                            continue;
                        }
                        if (ReaktionBlockElement(vers, quelle))
                        {
                            aenderung = true;
                        }
                    }
                }
                //Anker Verklebung behandeln
                if (v.Tah.Positionen != null && v.Tah.Positionen.Count > 0)
                {
                    // Anchors whose blocks were deleted are collected and removed after the index
                    // loop, so the indices stay valid while the loop runs.
                    var toRemove = new List<Punkt>();
                    for (int x = 0; x < v.Tah.Positionen.Count; x++)
                    {
                        if (v.Tah.Positionen[x].IstGelöscht)
                        {
                            aenderung = true;
                            toRemove.Add(v.Tah.Positionen[x]);
                        }
                        else if (Block.GibEinfügePunkt(v.Tah.Positionen[x].ObjektID) != v.Tah.Positionen[x])
                        {
                            // A moved anchor block replaces the model point with the block's
                            // current insertion point.
                            v.Tah.Positionen[x] = Block.GibEinfügePunkt(v.Tah.Positionen[x].ObjektID);
                            aenderung = true;
                        }
                    }
                    foreach (var pkt in toRemove)
                    {
                        v.Tah.Positionen.Remove(pkt);
                    }
                }
                //Anker Ausreissverstaerkung behandeln
                if (v.Tad.Positionen != null && v.Tad.Positionen.Count > 0)
                {
                    // Tad anchors are reconciled exactly like the Tah anchors above.
                    var toRemove = new List<Punkt>();
                    for (int x = 0; x < v.Tad.Positionen.Count; x++)
                    {
                        if (v.Tad.Positionen[x].IstGelöscht)
                        {
                            aenderung = true;
                            toRemove.Add(v.Tad.Positionen[x]);
                        }
                        else if (Block.GibEinfügePunkt(v.Tad.Positionen[x].ObjektID) != v.Tad.Positionen[x])
                        {
                            v.Tad.Positionen[x] = Block.GibEinfügePunkt(v.Tad.Positionen[x].ObjektID);
                            aenderung = true;
                        }
                    }
                    foreach (var pkt in toRemove)
                    {
                        v.Tad.Positionen.Remove(pkt);
                    }
                }
            }
            return aenderung;
        }

        #region Anzeige im Cad steuern
        //Anzeige Trag und Vorsatzschicht im Cad
        internal void ZeichneTragschicht()
        {
            // Each drawing method makes its own layer current and keeps _aktuellerLayer in step,
            // because ZeichneKreis and the hatching helpers draw on _aktuellerLayer.
            Layer.SetzeAktuellenLayer(Layer.GibID("LayerTragschicht"));
            _aktuellerLayer = Layer.GibAktuellen();

            _farbe = FarbeTrag;
            // The outline gets a new id on every redraw, since AllesLoeschen removed the previous
            // object.
            AktPosition.Tragschicht.ElemId = ZeichneElement(AktPosition.Tragschicht.Umrisspunkte.PunktenList, LinieTrag, FarbeTrag);
            // Shared openings are removed here and added back by ZeichneVorsatzschichten, so each
            // is drawn only once, in Vorsatzschicht colours.
            AktPosition.Tragschicht.Oeffnungen.RemoveAll(toeff => toeff.Zuweisung == SchichtZuweisung.TragUndVorsatzschicht);
            foreach (var oeffnung in AktPosition.Tragschicht.Oeffnungen)
            {
                // Parent ids are reset to the new outline id, since the old id no longer exists.
                oeffnung.ParentIds = new List<ObjektID>{AktPosition.Tragschicht.ElemId};

                ZeichneBlockElement(oeffnung, oeffnung.Bezeichnung, FarbeTrag, LinieTrag, true);
            }
        }

        internal void ZeichneVorsatzschichten()
        {
            Layer.SetzeAktuellenLayer(Layer.GibID("LayerVorsatzschicht"));
            _aktuellerLayer = Layer.GibAktuellen();

            _farbe = FarbeVorsatz;
            foreach (var v in AktPosition.Vorsatzschichten)
            {
                // As with the Tragschicht, each outline gets a new id, and its openings and
                // reinforcements are given that id as parent.
                v.ElemId = ZeichneElement(v.Umrisspunkte.PunktenList, LinieVorsatz, FarbeVorsatz);
                foreach (var oeffnung in v.Oeffnungen)
                {
                    oeffnung.ParentIds = new List<ObjektID>{v.ElemId};

                    ZeichneBlockElement(oeffnung, oeffnung.Bezeichnung, FarbeVorsatz, LinieVorsatz, true);

                    // A shared opening is drawn once here and then listed under the Tragschicht
                    // too, with both outlines as parents.
                    if (oeffnung.Zuweisung == SchichtZuweisung.TragUndVorsatzschicht)
                    {
                        oeffnung.ParentIds.Add(AktPosition.Tragschicht.ElemId);

                        AktPosition.Tragschicht.Oeffnungen.Add(oeffnung);
                    }
                }
                // Reinforcements are drawn as hatched blocks, without the opening marker.
                foreach (var ver in v.Verstaerkungen)
                {
                    ver.ParentIds = new List<ObjektID>{v.ElemId};
                    ZeichneBlockElement(ver, ver.Bezeichnung, FarbeVorsatz, LinieVorsatz, false);
                }
            }
        }

        internal void ZeichneBlockElement(ICadidaCad elem, String blockName, Farbe farbe, Linienstärke linStaerke, bool isOeffnung)
        {
            // Blocks ObjektAendern and ObjektHinzugefuegt while the block is built; the flag is
            // set back to false at the end, whatever it was before the call.
            _ignorEreignisse = true;
            _aktuellerLayer = Layer.GibAktuellen();

            // The outline is shifted so that Minxy becomes the block origin; for example, Minxy
            // (500, 300) turns the point (1500, 1300) into (1000, 1000).
            var pts = new List<Punkt>(elem.Umrisspunkte.PunktenList.Count);
            foreach (var pt in elem.Umrisspunkte.PunktenList)
            {
                pts.Add(new Punkt(pt.X - elem.Minxy.X, pt.Y - elem.Minxy.Y, pt.Z - elem.Minxy.Z));
            }
            // A 2D Polylinie is used because it only goes into the block definition.
            var umrissId = ZeichneElement(pts, linStaerke, farbe, true);

            // Appending the outline's id gives elements with the same Bezeichnung different block
            // definitions.
            blockName += (string) umrissId;

            //Blockdefinition
            var block = new Block(new ObjektID());
            var blockId = block.ObjektID;
            var blockIds = new List<ObjektID>{umrissId};
 
            // Openings get a solid-filled marker outlined by (0, 0), (0, h), (w, h) and (curUnit,
            // h - curUnit), whose temporary outline is deleted once hatched; other elements are
            // hatched with JIS_STN_1E at 45° and scale 100.
            if (isOeffnung)
            {
                var bbox = new List<Punkt>(4);
                bbox.Add(new Punkt(0, 0, 0));
                bbox.Add(new Punkt(0, elem.Maxxy.Y - elem.Minxy.Y, 0));
                bbox.Add(new Punkt(elem.Maxxy.X - elem.Minxy.X, elem.Maxxy.Y - elem.Minxy.Y, 0));

                // The marker size is min(50, half the shorter side), raised to 1/20 of the shorter
                // side when that is larger: a 1000 by 2000 opening gives 50, a 2000 by 4000
                // opening gives 100, and a 60 by 80 opening gives 30.
                var curUnit = Max(Min(50, Min((elem.Maxxy.X - elem.Minxy.X) / 2, (elem.Maxxy.Y - elem.Minxy.Y) / 2)), Min((elem.Maxxy.X - elem.Minxy.X) / 20, (elem.Maxxy.Y - elem.Minxy.Y) / 20));

                bbox.Add(new Punkt(curUnit, elem.Maxxy.Y - elem.Minxy.Y - curUnit, 0));

                var bboxTempId = ZeichneElement(bbox, linStaerke, farbe, true);
                blockIds.Add(SchraffiereObjekt(bboxTempId, farbe, "SOLID"));
                Objekt.Lösche(bboxTempId);
            }
            else
            {
                //Objekt schraffieren
                blockIds.Add(SchraffiereObjekt(umrissId, farbe, "JIS_STN_1E", 45, 100));
            }
            
            // The block definition is built from the outline and its hatch, on the current layer.
            Block.ErzeugeBlockEintrag(blockName, blockIds, _aktuellerLayer);

            //Blockeinfuegung
            block.FügeEin(blockName, new Punkt(), _aktuellerLayer, farbe);
            // The block is inserted at the origin and then moved to Minxy; ReaktionBlockElement
            // compares this insertion point with Minxy to detect moves.
            block.EinfügePunkt = elem.Minxy;

            //Bereinigung: Arbeitsobjekte loeschen
            Objekt.Lösche(blockIds);
            // The temporary objects are only needed to build the definition and are deleted once
            // the block is inserted.
            Objekt.Lösche(blockId);

            // Later events and deletions find the element through this block reference.
            elem.ElemId = block.ObjektID;

            _ignorEreignisse = false;
        }

        //Anzeige eine Wandscheibe von der Seite im Cad (als Block)
        internal void ZeichneWandSeitenansicht()
        {
            // Without Vorsatzschichten no side view is drawn; the code below reads
            // Vorsatzschichten[0].
            if (AktPosition.Vorsatzschichten == null || AktPosition.Vorsatzschichten.Count <= 0)
            {
                return;
            }
            Layer.SetzeAktuellenLayer(Layer.GibID("LayerSeitenanscht"));

            // Every object drawn here is collected and combined into one "Seitenansicht" block at
            // the end.
            var elemIds = new List<ObjektID>();
            _aktuellerLayer = Layer.GibAktuellen();
            _farbe = new Farbe(Farbe.Farbtyp.DurchLayerBestimmt);

            //Wand von der Seite
            double startX = 0;
            // Dimension lines are offset by twice the total wall thickness, measured from the
            // lowest drawn point.
            double diffMasse = 2 * AktPosition.DickeGesamt;
            double newY = GetMinPkt().Y;

            List<String> menutext;

            //Erste Wand zeichnen
            //Menütext der Schnittpunkt Bemaßungen

            menutext = BemaßungsStil.GibAlleNamen();
            // Styles are chosen by their position in the name list, so the drawing needs at least
            // nine dimension styles; index 7 dimensions the layers, index 8 the insulation.
            BemaßungsStil.AktuellId = BemaßungsStil.GibID(menutext[7]);

            // In this view x runs through the wall thickness: a strip DickeVorsatz wide, reaching
            // from the lowest to the highest edge of any Vorsatzschicht.
            var gewDraufsicht = new List<Punkt>
            {
                new Punkt(startX, AktPosition.Vorsatzschichten.Min(vs => vs.Minxy.Y), 0),
                new Punkt(startX, AktPosition.Vorsatzschichten.Max(vs => vs.Maxxy.Y), 0),
                new Punkt(startX + AktPosition.DickeVorsatz, AktPosition.Vorsatzschichten.Max(vs => vs.Maxxy.Y), 0),
                new Punkt(startX + AktPosition.DickeVorsatz, AktPosition.Vorsatzschichten.Min(vs => vs.Minxy.Y), 0)
            };

            elemIds.Add(ZeichneElement(gewDraufsicht, LinieVorsatz, FarbeVorsatz));
            // The dimension and the next start use the first Vorsatzschicht's Dicke, while the
            // strip above uses DickeVorsatz.
            elemIds.Add(Bemaßung.FügeEin(new Punkt(0, newY, 0), new Punkt(startX + AktPosition.Vorsatzschichten[0].Dicke, newY, 0), -diffMasse, _aktuellerLayer, _farbe));
            startX += AktPosition.Vorsatzschichten[0].Dicke;

            //Daemmung
            gewDraufsicht = new List<Punkt>
            {
                new Punkt(startX, AktPosition.Vorsatzschichten.Min(vs => vs.Minxy.Y), 0),
                new Punkt(startX, AktPosition.Vorsatzschichten.Max(vs => vs.Maxxy.Y), 0),
                new Punkt(startX + AktPosition.DickeDaemm, AktPosition.Vorsatzschichten.Max(vs => vs.Maxxy.Y), 0),
                new Punkt(startX + AktPosition.DickeDaemm, AktPosition.Vorsatzschichten.Min(vs => vs.Minxy.Y), 0)
            };
            // The insulation strip follows directly and is hatched with the HONEY pattern.
            var daemmelem = ZeichneElement(gewDraufsicht, Linienstärke.Linie_0_20_mm, _farbe);

            elemIds.Add(daemmelem);
            elemIds.Add(Schraffur.FügeEin(daemmelem, _aktuellerLayer, _farbe, "HONEY", 15, 0));
            //Menütext der Bemaßungen "analog" den Linien 
            BemaßungsStil.AktuellId = BemaßungsStil.GibID(menutext[8]);
            elemIds.Add(Bemaßung.FügeEin(new Punkt(startX, newY, 0), new Punkt(startX + AktPosition.DickeDaemm, newY, 0), -diffMasse, _aktuellerLayer, _farbe));
            //Menütext der Schnittpunkt Bemaßungen
            BemaßungsStil.AktuellId = BemaßungsStil.GibID(menutext[7]);
            startX = startX + AktPosition.DickeDaemm;
            //Ortbetonschale
            if (!AktPosition.IstSandwich)
            {
                // The Ortbeton layer is only dimensioned when the wall is not a sandwich; startX
                // still advances by DickeOrtbeton in both cases.
                elemIds.Add(Bemaßung.FügeEin(new Punkt(startX, newY, 0), new Punkt(startX + AktPosition.DickeOrtbeton, newY, 0), -diffMasse, _aktuellerLayer, _farbe));
                //Menütext der Bemaßungen "analog" den Linien 
                BemaßungsStil.AktuellId = BemaßungsStil.GibID(menutext[8]);
            }
            startX = startX + AktPosition.DickeOrtbeton;
            //Tragschicht
            gewDraufsicht = new List<Punkt>
            {
                new Punkt(startX, AktPosition.Tragschicht.Minxy.Y, 0),
                new Punkt(startX, AktPosition.Tragschicht.Maxxy.Y, 0),
                new Punkt(startX + AktPosition.Tragschicht.DickeFt, AktPosition.Tragschicht.Maxxy.Y, 0),
                new Punkt(startX + AktPosition.Tragschicht.DickeFt, AktPosition.Tragschicht.Minxy.Y, 0)
            };
            // The Tragschicht strip is DickeFt wide and takes its height from the Tragschicht's
            // own extent.
            elemIds.Add(ZeichneElement(gewDraufsicht, LinieTrag, FarbeTrag));
            elemIds.Add(Bemaßung.FügeEin(new Punkt(startX, newY, 0), new Punkt(startX + AktPosition.Tragschicht.DickeFt, newY, 0), -diffMasse, _aktuellerLayer, _farbe));

            //Thermoanker elnzeichnen
            foreach (var v in AktPosition.Vorsatzschichten)
            {
                foreach (var pkt in v.Tah.Positionen)
                {
                    // A Tah anchor is a horizontal line of length Laenge that starts
                    // VerbundlaengeVs before x = Dicke, at the anchor's height; for example, Dicke
                    // 70, VerbundlaengeVs 50 and Laenge 250 give x from 20 to 270.
                    var pktSeit1 = new Punkt(v.Dicke - v.Tah.VerbundlaengeVs, pkt.Y, 0);
                    var pktSeit2 = new Punkt(v.Dicke - v.Tah.VerbundlaengeVs + v.Tah.Laenge, pkt.Y, 0);
                    elemIds.Add(ZeichneElement(new List<Punkt>{pktSeit1, pktSeit2}, Linienstärke.Linie_0_20_mm, _farbe));
                }
                foreach (var pkt in v.Tad.Positionen)
                {
                    // A Tad anchor is inclined at Einbauwinkel degrees from the vertical: x grows
                    // by Laenge·sin and y by Laenge·cos, starting VerbundlaengeVs + DickeDaemm
                    // below the anchor; with Laenge 300 at 45° both grow by about 212.
                    var pktSeit1 = new Punkt(v.Dicke - v.Tad.VerbundlaengeVs, pkt.Y - v.Tad.VerbundlaengeVs - AktPosition.DickeDaemm, 0);
                    var pktSeit2 = new Punkt(v.Dicke - v.Tad.VerbundlaengeVs + v.Tad.Laenge * Sin(v.Tad.Einbauwinkel * PI / 180), pkt.Y + v.Tad.Laenge * Cos(v.Tad.Einbauwinkel * PI / 180) - v.Tad.VerbundlaengeVs - AktPosition.DickeDaemm, 0);
                    elemIds.Add(ZeichneElement(new List<Punkt>{pktSeit1, pktSeit2}, Linienstärke.Linie_0_20_mm, FarbeVorsatz));
                }
            }

            //Wandscheibe platzieren.
            double einfuegeX = GetMaxPkt().X + diffMasse / 2;
            var blockSeitenansicht = new Block(new ObjektID());
            Block.ErzeugeBlockEintrag("Seitenansicht", elemIds, _aktuellerLayer);
            blockSeitenansicht.FügeEin("Seitenansicht", new Punkt(einfuegeX, 0, 0), _aktuellerLayer, _farbe);
            Objekt.Lösche(elemIds);
        }

        internal void ZeichneWandDraufsicht()
        {
            Layer.SetzeAktuellenLayer(Layer.GibID("LayerDraufsicht"));

            _aktuellerLayer = Layer.GibAktuellen();
            _farbe = new Farbe(Farbe.Farbtyp.DurchLayerBestimmt);

            var elemIds = new List<ObjektID>();
            // The plan view starts DickeGesamt below the lowest drawn point, and its layers are
            // stacked downwards from there.
            double diffMasse = AktPosition.DickeGesamt;
            var pt = GetMinPkt();
            double newY = pt.Y - diffMasse;
            List<Punkt> gewDraufsicht;

            //Menütext der Schnittpunkt Bemaßungen
            var menutext = BemaßungsStil.GibAlleNamen();
            BemaßungsStil.AktuellId = BemaßungsStil.GibID(menutext[0]);

            for (int i = 0; i < AktPosition.Vorsatzschichten.Count; ++i)
            {
                // Reset for each Vorsatzschicht, so all Vorsatzschichten share the same depth and
                // sit side by side along x.
                newY = pt.Y - diffMasse;
                //Pkt zur Zeichnung erstellen. Vorsatzschicht der Draufsicht von links nach rechts
                gewDraufsicht = new List<Punkt>
                {
                    new Punkt(AktPosition.Vorsatzschichten[i].Minxy.X, newY, 0),
                    new Punkt(AktPosition.Vorsatzschichten[i].Maxxy.X, newY, 0),
                    new Punkt(AktPosition.Vorsatzschichten[i].Maxxy.X, newY - AktPosition.DickeVorsatz, 0),
                    new Punkt(AktPosition.Vorsatzschichten[i].Minxy.X, newY - AktPosition.DickeVorsatz, 0)
                };

                elemIds.Add(ZeichneElement(gewDraufsicht, LinieVorsatz, FarbeVorsatz));

                //Verstärkungen zeichnen
                foreach (var ver in AktPosition.Vorsatzschichten[i].Verstaerkungen)
                {
                    // Reinforcements hang directly under the Vorsatzschicht strip, each with its
                    // own Dicke, in the same band where the insulation strip starts.
                    newY = pt.Y - diffMasse - AktPosition.DickeVorsatz;
                    //Pkt zur Zeichnung erstellen. Von links nach rechts
                    gewDraufsicht = new List<Punkt>
                    {
                        new Punkt(ver.Minxy.X, newY, 0),
                        new Punkt(ver.Maxxy.X, newY, 0),
                        new Punkt(ver.Maxxy.X, newY - ver.Dicke, 0),
                        new Punkt(ver.Minxy.X, newY - ver.Dicke, 0)
                    };

                    elemIds.Add(ZeichneElement(gewDraufsicht, LinieVorsatz, FarbeVorsatz));
                }

                //Daemmung
                newY = pt.Y - diffMasse - AktPosition.DickeVorsatz;
                //Pkt zur Zeichnung erstellen. Von links nach rechts
                gewDraufsicht = new List<Punkt>
                {
                    new Punkt(AktPosition.Vorsatzschichten[i].Minxy.X, newY, 0),
                    new Punkt(AktPosition.Vorsatzschichten[i].Maxxy.X, newY, 0),
                    new Punkt(AktPosition.Vorsatzschichten[i].Maxxy.X, newY - AktPosition.DickeDaemm, 0),
                    new Punkt(AktPosition.Vorsatzschichten[i].Minxy.X, newY - AktPosition.DickeDaemm, 0)
                };

                // The insulation strip is drawn and hatched with HONEY, as in the side view.
                var daemmelem = ZeichneElement(gewDraufsicht, Linienstärke.Linie_0_20_mm, _farbe);
                elemIds.Add(daemmelem);
                elemIds.Add(Schraffur.FügeEin(daemmelem, _aktuellerLayer, _farbe, "HONEY", 15, 0));

                //Thermoanker Vorsatz
                newY = pt.Y - diffMasse - AktPosition.DickeVorsatz - AktPosition.DickeDaemm;
                // Each Tah anchor is a vertical line of length Laenge at its x position, starting
                // VerbundlaengeVs inside the Vorsatzschicht strip and running down through the
                // insulation.
                foreach (var pktSeit1 in AktPosition.Vorsatzschichten[i].Tah.Positionen)
                {
                    var pktSeit2 = new Punkt(pktSeit1.X, newY + AktPosition.Vorsatzschichten[i].Tah.VerbundlaengeVs + AktPosition.DickeDaemm, 0);
                    var pktSeit3 = new Punkt(pktSeit1.X, newY - AktPosition.Vorsatzschichten[i].Tah.Laenge + AktPosition.Vorsatzschichten[i].Tah.VerbundlaengeVs + AktPosition.DickeDaemm, 0);

                    elemIds.Add(ZeichneElement(new List<Punkt>{pktSeit2, pktSeit3}, Linienstärke.Linie_0_20_mm, _farbe));
                }
                foreach (var pktSeit1 in AktPosition.Vorsatzschichten[i].Tad.Positionen)
                {
                    var pktSeit2 = new Punkt(pktSeit1.X, newY + AktPosition.Vorsatzschichten[i].Tad.VerbundlaengeVs + AktPosition.DickeDaemm, 0);
                    // For Tad anchors the line is shortened to its projection in this view,
                    // Laenge·sin(Einbauwinkel).
                    var pktSeit3 = new Punkt(pktSeit1.X, newY - AktPosition.Vorsatzschichten[i].Tad.Laenge * Sin(AktPosition.Vorsatzschichten[i].Tad.Einbauwinkel * PI / 180) + AktPosition.Vorsatzschichten[i].Tad.VerbundlaengeVs + AktPosition.DickeDaemm, 0);

                    elemIds.Add(ZeichneElement(new List<Punkt>{pktSeit2, pktSeit3}, Linienstärke.Linie_0_20_mm, FarbeVorsatz));
                }
            }

            // After the loop newY holds the lower insulation edge of the last Vorsatzschicht, and
            // the Tragschicht follows below the Ortbeton gap; with no Vorsatzschichten it stays
            // DickeGesamt below the lowest point.
            newY = newY - AktPosition.DickeOrtbeton;
           //Tragschicht
            gewDraufsicht = new List<Punkt>
            {
                new Punkt(AktPosition.Tragschicht.Minxy.X, newY, 0),
                new Punkt(AktPosition.Tragschicht.Maxxy.X, newY, 0),
                new Punkt(AktPosition.Tragschicht.Maxxy.X, newY - AktPosition.Tragschicht.DickeFt, 0),
                new Punkt(AktPosition.Tragschicht.Minxy.X, newY - AktPosition.Tragschicht.DickeFt, 0)
            };
            elemIds.Add(ZeichneElement(gewDraufsicht, LinieTrag, FarbeTrag));

            //Wand platzieren.
            var blockDraufsicht = new Block(new ObjektID());
            Block.ErzeugeBlockEintrag("Draufsicht", elemIds, _aktuellerLayer);
            // The coordinates are already absolute, so the block is inserted at the origin.
            blockDraufsicht.FügeEin("Draufsicht", new Punkt(0, 0, 0), _aktuellerLayer, _farbe);
            Objekt.Lösche(elemIds);
        }

        //Anzeige der Thermoankerpositionen im Cad
        internal void ZeichneThermoankerTah()
        {
            var tahLayerKreis = Layer.GibID("LayerTah");
            //Thermoanker einzeln eintragen.
            Layer.SetzeAktuellenLayer(tahLayerKreis);
            _aktuellerLayer = Layer.GibAktuellen();

            _farbe = new Farbe(Farbe.Farbtyp.DurchLayerBestimmt);

            foreach (var v in AktPosition.Vorsatzschichten)
            {
                if (v.Tah.Positionen != null && v.Tah.Positionen.Count > 0)
                {
                    for (int x = 0; x < v.Tah.Positionen.Count; x++)
                    {
                        var blockKreis = new Block(new ObjektID());

                        // Each Tah anchor gets its own block: a circle of radius 12 around the
                        // block origin, inserted at the anchor position.
                        var elemsKreis = new List<ObjektID>{ZeichneKreis(new Punkt(), 12, _farbe)};
                        // Block names count from 1 per Vorsatzschicht, as in "1-" plus
                        // Bezeichnung; any '/' in the name is replaced with '%'.
                        var kreisName = (x + 1) + "-" + v.Tah.Bezeichnung;
                        kreisName = kreisName.Replace('/', '%');
                        Block.ErzeugeBlockEintrag(kreisName, elemsKreis, tahLayerKreis);

                        blockKreis.FügeEin(kreisName, v.Tah.Positionen[x], tahLayerKreis, _farbe);
                        Objekt.Lösche(elemsKreis);
                        // ObjektAendern, ObjektGeloescht and ReaktionVorsatzschicht find the
                        // anchor through this stored block id.
                        v.Tah.Positionen[x].ObjektID = blockKreis.ObjektID;
                    }

                    // Extra positions are only drawn when the Vorsatzschicht also has regular Tah
                    // positions; they are filled solid and numbered after the regular ones, so
                    // with 5 regular anchors the first extra is number 6.
                    if(v.Tah.PositionenExtra != null && v.Tah.PositionenExtra.Count > 0)
                    {
                        for (int x = 0; x < v.Tah.PositionenExtra.Count; x++)
                        {
                            var blockKreis = new Block(new ObjektID());

                            var elemsKreis = new List<ObjektID>{ZeichneKreis(new Punkt(), 12, _farbe)};
                            elemsKreis.Add(SchraffiereObjekt(elemsKreis.Last(), _farbe, "SOLID"));

                            var kreisName = (v.Tah.Positionen.Count + x + 1) + "-" + v.Tah.Bezeichnung;
                            kreisName = kreisName.Replace('/', '%');
                            Block.ErzeugeBlockEintrag(kreisName, elemsKreis, tahLayerKreis);

                            blockKreis.FügeEin(kreisName, v.Tah.PositionenExtra[x], tahLayerKreis, _farbe);
                            Objekt.Lösche(elemsKreis);
                            v.Tah.PositionenExtra[x].ObjektID = blockKreis.ObjektID;
                        }
                    }
                }
            }
        }

        //Anzeige der Thermoankerpositionen im Cad
        internal void ZeichneThermoankerTad()
        {
            var tadLayer = Layer.GibID("LayerTad");
            //Thermoanker einzeln eintragen.
            Layer.SetzeAktuellenLayer(tadLayer);
            _aktuellerLayer = Layer.GibAktuellen();

            _farbe = new Farbe(Farbe.Farbtyp.DurchLayerBestimmt);

            foreach (var v in AktPosition.Vorsatzschichten)
            {
                if (v.Tad.Positionen != null && v.Tad.Positionen.Count > 0)
                {
                    for (int x = 0; x < v.Tad.Positionen.Count; x++)
                    {
                        var blockAnker = new Block(new ObjektID());

                        // The cross arms reach ±2×Durchmesser from the centre; a Durchmesser of 8
                        // gives lines from (-16, -16) to (16, 16).
                        var thermodiam = v.Tad.Querschnitt.Durchmesser * 2;
                        
                        var elemsAnker = new List<ObjektID>{};
                        elemsAnker.Add(Linie.FügeEin(new Punkt(-thermodiam, -thermodiam, 0), new Punkt(thermodiam, thermodiam, 0), _aktuellerLayer, FarbeVorsatz));
                        elemsAnker.Add(Linie.FügeEin(new Punkt(-thermodiam, thermodiam, 0), new Punkt(thermodiam, -thermodiam, 0), _aktuellerLayer, FarbeVorsatz));
                        
                        // The vertical line shows the anchor's projected length
                        // Laenge·cos(Einbauwinkel), moved down by VerbundlaengeVs + DickeDaemm;
                        // with Laenge 300 at 60° it reaches 150 minus that offset.
                        var linieStart = new Punkt(0, -v.Tad.VerbundlaengeVs - AktPosition.DickeDaemm, 0);
                        var linieEnde = new Punkt(0, v.Tad.Laenge * Cos(v.Tad.Einbauwinkel * Math.PI / 180) - v.Tad.VerbundlaengeVs - AktPosition.DickeDaemm, 0);

                        elemsAnker.Add(Linie.FügeEin(linieStart, linieEnde, _aktuellerLayer, FarbeVorsatz) );
                        new Linie(elemsAnker.Last()).Linienstärke = new LinienStärke {Stärke = Linienstärke.Linie_0_25_mm};

                        var ankerName = (x + 1) + "-" + v.Tad.Bezeichnung;
                        ankerName = ankerName.Replace('/', '%');

                        Block.ErzeugeBlockEintrag(ankerName, elemsAnker, tadLayer);
                        // As with the other blocks, the reference is inserted at the origin and
                        // then moved onto the anchor.
                        blockAnker.FügeEin(ankerName, new Punkt(), tadLayer, FarbeVorsatz);
                        blockAnker.EinfügePunkt = v.Tad.Positionen[x];

                        Objekt.Lösche(elemsAnker);
                        v.Tad.Positionen[x].ObjektID = blockAnker.ObjektID;
                    }
                }
            }

            // Extra Tad positions are drawn as plain circles, not blocks, and no ObjektID is
            // stored on them, so the event handlers cannot match them.
            foreach (var v in AktPosition.Vorsatzschichten)
            {
                if (v.Tad.PositionenExtra != null && v.Tad.PositionenExtra.Count > 0)
                {
                    foreach (var pkt in v.Tad.PositionenExtra)
                    {
                        ZeichneKreis(pkt, 12, _farbe);
                    }
                }
            }
        }
        #endregion

        #region Hilfsmethoden
        //Bemaßungskette zeichnen#
        internal void ZeichneBemaßung()
        {
            Layer.SetzeAktuellenLayer(Layer.GibID("LayerBemaßung"));

            _aktuellerLayer = Layer.GibAktuellen();
            _farbe = new Farbe(Farbe.Farbtyp.DurchLayerBestimmt);

            //Menütext der Schnittpunkt Bemaßungen
            var menutext = BemaßungsStil.GibAlleNamen();
            // Outline dimension chains use style index 6 from the name list.
            BemaßungsStil.AktuellId = BemaßungsStil.GibID(menutext[6]);

            var minPkt = GetMinPkt();
            var maxPkt = GetMaxPkt();

            // The Tragschicht chains sit 200 mm above and to the left of the drawn extents.
            var bmNorm = 200;
            var bmPosLeft = minPkt.X - bmNorm;
            var bmPosTop = maxPkt.Y + bmNorm;

            var bmX = new List<Punkt>();
            var bmY = new List<Punkt>();

            // Each vertex X and Y of the drawn Tragschicht polyline enters a chain once; values
            // within PunktS.Toleranz of one already listed are skipped.
            var trPts = Polylinie3d.GibPunkte(AktPosition.Tragschicht.ElemId);
            foreach (var pkt in trPts)
            {
                if (bmX.FindIndex(p => Abs(p.X - pkt.X) < PunktS.Toleranz) < 0) 
                { 
                    bmX.Add(new Punkt(pkt.X, bmPosTop, 0));
                }
                if (bmY.FindIndex(p => Abs(p.Y - pkt.Y) < PunktS.Toleranz) < 0) 
                { 
                    bmY.Add(new Punkt(bmPosLeft, pkt.Y, 0));
                }

            }
            foreach (var oeff in AktPosition.Tragschicht.Oeffnungen)
            {
                // Only rectangular openings assigned to the Tragschicht alone are used; shared
                // openings show up in the Vorsatzschicht chains.
                if (!(oeff is OeffnungRechteck rechteck) || oeff.Zuweisung != SchichtZuweisung.Tragschicht)
                {
                    continue;
                }
                // The block's insertion point is the opening's lower-left corner (Minxy), so the
                // far edges are at +Laenge and +Hoehe.
                var bezugOeff = Block.GibEinfügePunkt(oeff.ElemId);
                if (!bmX.Any(p => Abs(p.X - bezugOeff.X) < PunktS.Toleranz))
                {
                    bmX.Add(new Punkt(bezugOeff.X, bmPosTop, 0));
                }
                if (!bmX.Any(p => Abs(p.X - bezugOeff.X - rechteck.Laenge) < PunktS.Toleranz))
                {
                    bmX.Add(new Punkt(bezugOeff.X + rechteck.Laenge, bmPosTop, 0));
                }
                if (!bmY.Any(p => Abs(p.Y - bezugOeff.Y) < PunktS.Toleranz))
                {
                    bmY.Add(new Punkt(bmPosLeft, bezugOeff.Y, 0));
                }
                if (!bmY.Any(p => Abs(p.Y - bezugOeff.Y - rechteck.Hoehe) < PunktS.Toleranz))
                {
                    bmY.Add(new Punkt(bmPosLeft, bezugOeff.Y + rechteck.Hoehe, 0));
                }
            }
            // The overall extremes are added based on exact equality, unlike the tolerance checks
            // above.
            if (!bmX.Select(pkt => pkt.X).Contains(minPkt.X))
            {
                bmX.Add(new Punkt(minPkt.X, bmPosTop, 0));
            }
            if (!bmX.Select(pkt => pkt.X).Contains(maxPkt.X))
            {
                bmX.Add(new Punkt(maxPkt.X, bmPosTop, 0));
            }
            if (!bmY.Select(pkt => pkt.Y).Contains(minPkt.Y))
            {
                bmY.Add(new Punkt(bmPosLeft, minPkt.Y, 0));
            }
            if (!bmY.Select(pkt => pkt.Y).Contains(maxPkt.Y))
            {
                bmY.Add(new Punkt(bmPosLeft, maxPkt.Y, 0));
            }
            // Each chain is sorted, and each pair of neighbours becomes one dimension, so N
            // positions give N - 1 dimensions.
            var listX = bmX.OrderBy(x => x.X).ToList();
            var listY = bmY.OrderBy(y => y.Y).ToList();
            for (int x = 0; x < listX.Count - 1; x++)
            {
                Bemaßung.FügeEin(listX[x], listX[x + 1], bmNorm, _aktuellerLayer, _farbe);
            }
            for (int y = 0; y < listY.Count - 1; y++)
            {
                Bemaßung.FügeEin(listY[y], listY[y + 1], -bmNorm, _aktuellerLayer, _farbe);
            }

            #region BMVs

            // Both multipliers start at 2, so the Vorsatzschicht chains sit 400 mm out, one step
            // beyond the Tragschicht chains.
            int multiT = 2;
            int multiH = 2;
            int counter = 0;
            double deltaVsLinks = 0;
            double deltaVsRechts = 0;
            // With several Vorsatzschichten, these hold the gaps between the overall extents and
            // the outermost Vorsatzschicht edges; they are used below to tell which Vorsatzschicht
            // is outermost.
            if (AktPosition.Vorsatzschichten.Count > 1)
            {
                deltaVsLinks = Abs(minPkt.X - AktPosition.Vorsatzschichten.Select(v => v.Umrisspunkte).Select(u => u.PunktenList.Min(p => p.X)).Min());
                deltaVsRechts = Abs(maxPkt.X - AktPosition.Vorsatzschichten.Select(v => v.Umrisspunkte).Select(u => u.PunktenList.Max(p => p.X)).Max());
            }
            foreach (var v in AktPosition.Vorsatzschichten)
            {
                // The top chain moves one row out only when this Vorsatzschicht starts left of the
                // previous one's right edge, while the left chain moves out for every
                // Vorsatzschicht; three layers side by side share the top row at 400 mm and get
                // left chains at 400, 600 and 800 mm.
                if(counter > 0 && AktPosition.Vorsatzschichten[counter].Minxy.X < AktPosition.Vorsatzschichten[counter - 1].Maxxy.X)
                {
                    multiT++;
                }
                bmPosLeft = minPkt.X - bmNorm * multiH;
                bmPosTop = maxPkt.Y + bmNorm * multiT;
                var bmX2 = new List<Punkt>();
                var bmY2 = new List<Punkt>();
                foreach (var pkt in Polylinie3d.GibPunkte(v.ElemId))
                {
                    if (bmX2.FindIndex(p => Abs(p.X - pkt.X) < PunktS.Toleranz) < 0) 
                    { 
                        bmX2.Add(new Punkt(pkt.X, bmPosTop, 0));
                    }
                    if (bmY2.FindIndex(p => Abs(p.Y - pkt.Y) < PunktS.Toleranz) < 0) 
                    { 
                        bmY2.Add(new Punkt(bmPosLeft, pkt.Y, 0));
                    }
                }

                foreach (var oeff in v.Oeffnungen)
                {
                    var bezugOeff = Block.GibEinfügePunkt(oeff.ElemId);
                    // Non-rectangular openings are skipped; unlike the Tragschicht chains,
                    // openings are not filtered by Zuweisung here.
                    if (!(oeff is OeffnungRechteck rechteck))
                    {
                        continue;
                    }
                    if (!bmX2.Any(p => Abs(p.X - bezugOeff.X) < PunktS.Toleranz))
                    {
                        bmX2.Add(new Punkt(bezugOeff.X, bmPosTop, 0));
                    }
                    if (!bmX2.Any(p => Abs(p.X - bezugOeff.X - rechteck.Laenge) < PunktS.Toleranz))
                    {
                        bmX2.Add(new Punkt(bezugOeff.X + rechteck.Laenge, bmPosTop, 0));
                    }
                    if (!bmY2.Any(p => Abs(p.Y - bezugOeff.Y) < PunktS.Toleranz))
                    {
                        bmY2.Add(new Punkt(bmPosLeft, bezugOeff.Y, 0));
                    }
                    if (!bmY2.Any(p => Abs(p.Y - bezugOeff.Y - rechteck.Hoehe) < PunktS.Toleranz))
                    {
                        bmY2.Add(new Punkt(bmPosLeft, bezugOeff.Y + rechteck.Hoehe, 0));
                    }
                }
                // With several Vorsatzschichten the overall left extreme is added only for the
                // Vorsatzschicht whose left edge lies exactly deltaVsLinks from it; any later one
                // instead starts at the previous Vorsatzschicht's right edge.
                if (!bmX2.Select(pkt => pkt.X).Contains(minPkt.X))
                {
                    if (AktPosition.Vorsatzschichten.Count > 1)
                    {
                        if (Abs(Abs(bmX2.Min(p => p.X) - minPkt.X) - deltaVsLinks) <= Double.Epsilon)
                        {
                            bmX2.Add(new Punkt(minPkt.X, bmPosTop, 0));
                        }
                        else if (counter > 0)
                        {
                            bmX2.Add(new Punkt(AktPosition.Vorsatzschichten[counter - 1].Maxxy.X, bmPosTop, 0));
                        }
                    }
                    else
                    {
                        bmX2.Add(new Punkt(minPkt.X, bmPosTop, 0));
                    }
                }
                // On the right the overall extreme is added only for the outermost Vorsatzschicht,
                // with no fallback to a neighbour.
                if (!bmX2.Select(pkt => pkt.X).Contains(maxPkt.X))
                {
                    if (AktPosition.Vorsatzschichten.Count > 1)
                    {
                        if (Abs(Abs(bmX2.Max(p => p.X) - maxPkt.X) - deltaVsRechts) <= Double.Epsilon)
                        {
                            bmX2.Add(new Punkt(maxPkt.X, bmPosTop, 0));
                        }
                    }
                    else
                    {
                        bmX2.Add(new Punkt(maxPkt.X, bmPosTop, 0));
                    }
                }
                // Every vertical chain is extended to the overall lowest and highest points.
                if (!bmY2.Select(pkt => pkt.Y).Contains(minPkt.Y))
                {
                    bmY2.Add(new Punkt(bmPosLeft, minPkt.Y, 0));
                }
                if (!bmY2.Select(pkt => pkt.Y).Contains(maxPkt.Y))
                {
                    bmY2.Add(new Punkt(bmPosLeft, maxPkt.Y, 0));
                }
                var listVsX = bmX2.OrderBy(x => x.X).ToList();
                var listVsY = bmY2.OrderBy(y => y.Y).ToList();
                for (int x = 0; x < listVsX.Count - 1; x++)
                {
                    Bemaßung.FügeEin(listVsX[x], listVsX[x + 1], bmNorm * multiT, _aktuellerLayer, _farbe);
                }
                for (int y = 0; y < listVsY.Count - 1; y++)
                {
                    Bemaßung.FügeEin(listVsY[y], listVsY[y + 1], -bmNorm * multiH, _aktuellerLayer, _farbe);
                }
                multiH++;
                counter++;
            }
            #endregion
        }
        //Bemaßung der Ankerabstände
        internal void ZeichneBemaßungAnker()
        {
            Layer.SetzeAktuellenLayer(Layer.GibID("LayerBemaßungAnker"));

            _aktuellerLayer = Layer.GibAktuellen();
            _farbe = new Farbe(Farbe.Farbtyp.DurchLayerBestimmt);

            var elemIds = new List<ObjektID>();

            //Menütext der Ankerabstände Bemaßung
            var menutext = BemaßungsStil.GibAlleNamen();
            // Anchor dimensions use style 4 for sandwich walls and style 5 otherwise.
            BemaßungsStil.AktuellId = (AktPosition.IstSandwich) ? BemaßungsStil.GibID(menutext[4]) : BemaßungsStil.GibID(menutext[5]);

            //Ankerbemaßungen
            double normTah = 150;
            // Tad chains use a 600 mm step against 150 mm for Tah, so they sit further out.
            double normTad = 600;
            int multiT = 1;
            int multiD = 1;
            int counter = 0;
            foreach (var vs in AktPosition.Vorsatzschichten)
            {
                // When this Vorsatzschicht overlaps the previous one in x, multiT grows by 2 to
                // move its horizontal chains past the earlier ones; multiD grows by 1 for every
                // Vorsatzschicht, including skipped ones.
                if(counter > 0 && AktPosition.Vorsatzschichten[counter].Minxy.X < AktPosition.Vorsatzschichten[counter - 1].Maxxy.X && AktPosition.Vorsatzschichten[counter].Maxxy.X > AktPosition.Vorsatzschichten[counter - 1].Minxy.X)
                {
                    multiT += 2;
                }
                // Horizontal chains sit 2×DickeGesamt below the lowest drawn point, and vertical
                // chains the same distance to the right of the rightmost one.
                var bmPosBottom = GetMinPkt().Y - 2 * AktPosition.DickeGesamt;
                var bmPosRight = GetMaxPkt().X + 2 * AktPosition.DickeGesamt;

                var bmXTah = new List<Punkt>();
                var bmYTah = new List<Punkt>();
                // Regular and extra Tah positions are merged, with each X and Y kept once within
                // tolerance.
                foreach (var tahPkt in vs.Tah.Positionen)
                {
                    if (bmXTah.FindIndex(p => Abs(p.X - tahPkt.X) < PunktS.Toleranz) < 0) 
                    { 
                        bmXTah.Add(new Punkt(tahPkt.X, bmPosBottom, 0));
                    }
                    if (bmYTah.FindIndex(p => Abs(p.Y - tahPkt.Y) < PunktS.Toleranz) < 0) 
                    { 
                        bmYTah.Add(new Punkt(bmPosRight, tahPkt.Y, 0));
                    }
                }
                foreach (var tahPkt in vs.Tah.PositionenExtra)
                {
                    if (bmXTah.FindIndex(p => Abs(p.X - tahPkt.X) < PunktS.Toleranz) < 0) 
                    { 
                        bmXTah.Add(new Punkt(tahPkt.X, bmPosBottom, 0));
                    }
                    if (bmYTah.FindIndex(p => Abs(p.Y - tahPkt.Y) < PunktS.Toleranz) < 0) 
                    { 
                        bmYTah.Add(new Punkt(bmPosRight, tahPkt.Y, 0));
                    }
                }
                var listTahX = bmXTah.OrderBy(x => x.X).ToList();
                var listTahY = bmYTah.OrderBy(y => y.Y).ToList();

                //Zur nächsten Vorsatzschicht falls die Wand keine Anker hat
                if (listTahY.Count == 0)
                {
                    // A Vorsatzschicht without Tah positions gets no anchor dimensions at all, not
                    // even for its Tad anchors.
                    counter++;
                    multiD++;
                    continue;
                }

                var bmXTad = new List<Punkt>();
                var bmYTad = new List<Punkt>();
                foreach (var tadPkt in vs.Tad.Positionen)
                {
                    if (bmXTad.FindIndex(p => Abs(p.X - tadPkt.X) < PunktS.Toleranz) < 0) 
                    { 
                        bmXTad.Add(new Punkt(tadPkt.X, bmPosBottom, 0));
                    }
                    if (bmYTad.FindIndex(p => Abs(p.Y - tadPkt.Y) < PunktS.Toleranz) < 0) 
                    { 
                        bmYTad.Add(new Punkt(bmPosRight, tadPkt.Y, 0));
                    }
                }
                var listTadX = bmXTad.OrderBy(x => x.X).ToList();
                var listTadY = bmYTad.OrderBy(y => y.Y).ToList();

                //Bemaßung min X
                elemIds.Add(Bemaßung.FügeEin(new Punkt(vs.Minxy.X, listTahX[0].Y, 0), listTahX[0], -normTah * multiT, _aktuellerLayer, _farbe));
                // The chain runs from the Vorsatzschicht's left edge to the first anchor, between
                // the anchors, and from the last anchor to the right edge; edges at 0 and 3000
                // with anchors at 300, 1500 and 2700 give 300, 1200, 1200 and 300.
                for (int x = 0; x < listTahX.Count - 1; ++x)
                {
                    elemIds.Add(Bemaßung.FügeEin(listTahX[x], listTahX[x + 1], -normTah * multiT, _aktuellerLayer, _farbe));
                }
                //Bemaßung max X
                elemIds.Add(Bemaßung.FügeEin(new Punkt(vs.Maxxy.X, listTahX[listTahX.Count - 1].Y, 0), listTahX[listTahX.Count - 1], -normTah * multiT, _aktuellerLayer, _farbe));

                //Bemaßung min Y
                elemIds.Add(Bemaßung.FügeEin(new Punkt(listTahY[0].X, vs.Minxy.Y, 0), listTahY[0], normTah * multiD, _aktuellerLayer, _farbe));
                // The vertical chain is built the same way between Minxy.Y and Maxxy.Y, with a
                // positive offset of normTah·multiD.
                for (int y = 0; y < listTahY.Count - 1; y++)
                {
                    elemIds.Add(Bemaßung.FügeEin(listTahY[y], listTahY[y + 1], normTah * multiD, _aktuellerLayer, _farbe));
                }
                //Bemaßung max Y
                elemIds.Add(Bemaßung.FügeEin(new Punkt(listTahY[listTahY.Count - 1].X, vs.Maxxy.Y, 0), listTahY[listTahY.Count - 1], normTah * multiD, _aktuellerLayer, _farbe));

                //Zur nächsten Vorsatzschicht falls die Wand keine Ausreissanker hat
                if (listTadY.Count == 0)
                {
                    // Without Tad positions only the Tah chains are drawn.
                    counter++;
                    multiD++;
                    continue;
                }

                //Bemaßung min X
                elemIds.Add(Bemaßung.FügeEin(new Punkt(vs.Minxy.X, listTadX[0].Y, 0), listTadX[0], -normTad * multiT, _aktuellerLayer, _farbe));
                for (int x = 0; x < listTadX.Count - 1; x++)
                {
                    elemIds.Add(Bemaßung.FügeEin(listTadX[x], listTadX[x + 1], -normTad * multiT, _aktuellerLayer, _farbe));
                }
                //Bemaßung max X
                elemIds.Add(Bemaßung.FügeEin(new Punkt(vs.Maxxy.X, listTadX[listTadX.Count - 1].Y, 0), listTadX[listTadX.Count - 1], -normTad * multiT, _aktuellerLayer, _farbe));

                //Bemaßung min Y
                elemIds.Add(Bemaßung.FügeEin(new Punkt(listTadY[0].X, vs.Minxy.Y, 0), listTadY[0], normTad * multiD, _aktuellerLayer, _farbe));
                for (int y = 0; y < listTadY.Count - 1; ++y)
                {
                    elemIds.Add(Bemaßung.FügeEin(listTadY[y], listTadY[y + 1], normTad * multiD, _aktuellerLayer, _farbe));
                }
                //Bemaßung max Y
                elemIds.Add(Bemaßung.FügeEin(new Punkt(listTadY[listTadY.Count - 1].X, vs.Maxxy.Y, 0), listTadY[listTadY.Count - 1], normTad * multiD, _aktuellerLayer, _farbe));

                counter++;
                multiD++;
            }
            // All anchor dimensions go into one "bemassAnker" block at the origin, since their
            // coordinates are already absolute.
            var ankerblock = new Block(new ObjektID());
            Block.ErzeugeBlockEintrag("bemassAnker", elemIds, _aktuellerLayer);
            ankerblock.FügeEin("bemassAnker", new Punkt(0, 0, 0), _aktuellerLayer, _farbe);
            
            //nach Erzeugung block auf den Punkt verschieben!
            ankerblock.EinfügePunkt = new Punkt(0, 0, 0);
            // The dimensions are deleted once copied into the block definition.
            Objekt.Lösche(elemIds);
        }

        internal void ZeichneSchwerpunkte()
        {
            // Without an "SP" block no centroids are drawn.
            if (SchwerPunktId.IstNull) { return; }
            Layer.SetzeAktuellenLayer(Layer.GibID("LayerVorsatzschicht"));
            _aktuellerLayer = Layer.GibAktuellen();
            for(int i = 0; i < AktPosition.Vorsatzschichten.Count; ++i)
            {
                // For each Vorsatzschicht, a definition "S-0", "S-1", and so on is built around
                // the "SP" reference, inserted, and moved to that Vorsatzschicht's
                // SchwerPunktLast.
                var blktemp = new Block(SchwerPunktId);
                var currVs = AktPosition.Vorsatzschichten[i];
                var bezeichnung = "S-" + i;

                Block.ErzeugeBlockEintrag(bezeichnung, new List<ObjektID> { blktemp.ObjektID }, _aktuellerLayer);
                blktemp.FügeEin(bezeichnung, new Punkt(), _aktuellerLayer, FarbeVorsatz);
                blktemp.EinfügePunkt = new Punkt(currVs.SchwerPunktLast.X, currVs.SchwerPunktLast.Y, 0);
            }
        }

        internal void ZeichneVorsatzFuerAusdruck(Schicht schicht)
        {
            // Redraws with only this Vorsatzschicht and restores the model afterwards; the drawing
            // keeps the single-layer version.
            var vs = schicht as Vorsatzschicht;
            
            //Masterdaten sichern
            var vsListCpy = AktPosition.Vorsatzschichten;
            // The Tragschicht is only trimmed when the position has more than one Vorsatzschicht.
            bool multi = AktPosition.Vorsatzschichten.Count > 1;
            // The coordinates are copied because the trimming below changes the outline's Punkt
            // objects in place.
            var trPts = new List<Punkt>(AktPosition.Tragschicht.Umrisspunkte.PunktenList.Count);
            if (multi)
            {
                foreach (var pkt in AktPosition.Tragschicht.Umrisspunkte.PunktenList)
                {
                    trPts.Add(new Punkt(pkt.X, pkt.Y, pkt.Z));
                }
            }

            //Temp. Rohdaten setzen
            AktPosition.Vorsatzschichten = new List<Vorsatzschicht>(1){vs};
            var lisRemove = new List<Oeffnung>();

            //Zusatzberechnungen:
            if (multi)
            {
                // Each Tragschicht point is clamped into this Vorsatzschicht's bounding box; with
                // the Vorsatzschicht at x 0 to 3000, a point at x 6000 moves to 3000.
                foreach (var pkt in AktPosition.Tragschicht.Umrisspunkte.PunktenList)
                {
                    if(pkt.X < vs.Minxy.X)
                    {
                        pkt.X = vs.Minxy.X;
                    }
                    if (pkt.X > vs.Maxxy.X)
                    {
                        pkt.X = vs.Maxxy.X;
                    }
                    if (pkt.Y < vs.Minxy.Y)
                    {
                        pkt.Y = vs.Minxy.Y;
                    }
                    if (pkt.Y > vs.Maxxy.Y)
                    {
                        pkt.Y = vs.Maxxy.Y;
                    }
                }
                // Tragschicht openings not inside this Vorsatzschicht's outline are set aside for
                // the redraw.
                foreach (var oeff in AktPosition.Tragschicht.Oeffnungen)
                {
                    if (!vs.Umrisspunkte.Beinhaltet(oeff.Umrisspunkte))
                    {
                        lisRemove.Add(oeff);
                    }
                }
                foreach (var toRemove in lisRemove)
                {
                    AktPosition.Tragschicht.Oeffnungen.Remove(toRemove);
                }
            }

            //Neue Zeichnung erstellen
            ZeichneNeu();

            //Masterdaten wiederherstellen
            AktPosition.Vorsatzschichten = vsListCpy;
            // The removed openings go back at the end of the list, and X and Y are restored by
            // index, which requires the outline to keep its point count and order during the
            // redraw.
            if (multi)
            {
                foreach (var toRemove in lisRemove)
                {
                    AktPosition.Tragschicht.Oeffnungen.Add(toRemove);
                }
                for (int x = 0; x < AktPosition.Tragschicht.Umrisspunkte.PunktenList.Count; ++x)
                {
                    AktPosition.Tragschicht.Umrisspunkte.PunktenList[x].X = trPts[x].X;
                    AktPosition.Tragschicht.Umrisspunkte.PunktenList[x].Y = trPts[x].Y;
                }
            }
        }
        #endregion

        #region Steuer-Unterroutinen
        //Erste Ebene anlegen.
        //Die Methode stellt sicher, dass diese uninterressanten
        //Schritte wie das Anlegen neuer Ebenen, getrennt wird.
        private void ErzeugeLayer(String layerName)
        {
            // The new layer becomes current only when Erzeuge returned an id.
            var layerId = Layer.Erzeuge(layerName);
            if (!layerId.IstNull)
                Layer.SetzeAktuellenLayer(layerId);
        }

        //Erstellt ein neues Element, das durch diese Klasse verwaltet wird und im Cad
        //zur Ausgabe kommt.
        internal ObjektID ZeichneElement(List<Punkt> pl, Linienstärke linStaerke, Farbe farb, bool istInBlock = false)
        {
            var retId = new ObjektID();

            Polylinie polyTemp;
            // Block contents are drawn as a 2D Polylinie; managed outlines are drawn as a
            // Polylinie3d, the type that GibPunkte, ReaktionUmriss and GetMinPkt read.
            if(istInBlock)
            {
                // The polyline is inserted with _farbe, and its colour and line weight are then
                // overridden with farb and linStaerke.
                retId = Polylinie.FügeEin(pl, Layer.GibAktuellen(), _farbe);
                polyTemp = new Polylinie(retId)
                {
                    Linienstärke = new LinienStärke {Stärke = linStaerke},
                    Farbe = farb
                };
                // Every polyline drawn here is closed, so the first point need not be repeated.
                Polylinie.Schließe(retId, true); 
            }
            else
            {
                retId = Polylinie3d.FügeEin(pl, Layer.GibAktuellen(), _farbe);
                polyTemp = new Polylinie3d(retId)
                {
                    Linienstärke = new LinienStärke {Stärke = linStaerke},
                    Farbe = farb
                };
                Polylinie3d.Schließe(retId, true);
            }
            // The new object lies on the current layer; on LayerTragschicht it gets the
            // STRICHPUNKT line type at factor 10.
            switch (Layer.GibNameVonObjekt(retId))
            {
                case "LayerTragschicht":
                    polyTemp.Linientyp = "STRICHPUNKT";
                    polyTemp.LinientypFaktor = 10;
                    break;

                case "LayerVorsatzschicht":
                    break;

                default:
                    break;
            }
            return retId;
        }

        /// <summary>
        /// Draws on _aktuellerLayer, so callers set that field before drawing.
        /// </summary>
        private ObjektID ZeichneKreis(Punkt mittelpunkt, double radius, Farbe farb)
        {
            return Kreis.FügeEin(mittelpunkt, radius, _aktuellerLayer, farb);
        }

        /// <summary>
        /// Hatches on _aktuellerLayer with the pattern's default angle and scale.
        /// </summary>
        private ObjektID SchraffiereObjekt(ObjektID id, Farbe farbe, String musterName)
        {
            return Schraffur.FügeEin(id, _aktuellerLayer, farbe, musterName);
        }

        /// <summary>
        /// Passes skalierung and then winkel to Schraffur.FügeEin, the reverse of this method's own
        /// parameter order.
        /// </summary>
        private ObjektID SchraffiereObjekt(ObjektID id, Farbe farbe, String musterName, double winkel, double skalierung)
        {
            return Schraffur.FügeEin(id, _aktuellerLayer, farbe, musterName, skalierung, winkel);
        }
        #endregion

    }
}
