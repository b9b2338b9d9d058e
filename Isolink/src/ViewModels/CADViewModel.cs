/*
 * Routes redraw requests for named CAD views to PositionsDaten.ZeichneCAD, and stores the
 * requested view name both here and in the model. Drawing only happens for the nine known view
 * names and the position list, and only while IstCADInitialisiert is true; this class never sets that flag, so until it
 * is set every request does nothing. The model's AktuellePositionGeändert event triggers a redraw
 * of the last requested view for the current position, and so does each calculation of it, once
 * the event that caused the calculation is done. Exceptions from drawing are caught and
 * passed to Fehler.Info, so they never reach the caller.
 */
using Sollavex.Gemeinsam.Logbuch;
using Isolink.Models;
using System;
using System.Windows.Threading;
using TA2_Calculation;

namespace Isolink.ViewModels
{
    /// <summary>
    /// Stellt die Logik für die Anzeige und Bearbeitung von CAD-Fenstern im Isolink-Programm bereit.
    /// </summary>
    public class CADViewModel
    {
        /// <summary>
        /// Name des Wand-Fensters.
        /// </summary>
        public const string FensternameWand = "Wand";

        /// <summary>
        /// Name des Material-Fensters.
        /// </summary>
        public const string FensternameMaterial = "Material";

        /// <summary>
        /// Name des Einwirkungen-Fensters.
        /// </summary>
        public const string FensternameEinwirkungen = "Einwirkungen";

        /// <summary>
        /// Name des Vorsatzschichten-Fensters.
        /// </summary>
        public const string FensternameVorsatzschicht = "Vorsatzschichten";

        /// <summary>
        /// Name des Tragschicht-Fensters.
        /// </summary>
        public const string FensternameTragschicht = "Tragschicht";

        /// <summary>
        /// Name des Öffnungen-Fensters.
        /// </summary>
        public const string FensternameÖffnungen = "Öffnungen";

        /// <summary>
        /// Name des Verstärkungen-Fensters.
        /// </summary>
        public const string FensternameVerstärkungen = "Verstärkungen";

        /// <summary>
        /// Name des Anker-Fensters.
        /// </summary>
        public const string FensternameAnker = "Anker";

        /// <summary>
        /// Name des Ergebnis-Fensters.
        /// </summary>
        public const string FensternameErgebnis = "Ergebnis";

        /// <summary>
        /// Gibt an, ob das Fenster selektierbar ist.
        /// </summary>
        public const bool IstSelektierbar = false;

        /// <summary>
        /// Backing field that is mirrored into the model by the Fenstername setter.
        /// </summary>
        private string _fensterName;

        /// <summary>
        /// Set from a calculation until the redraw it asked for is done; calculations during that
        /// redraw (its comparison with the drawing) ask for none, so the redraws do not loop.
        /// </summary>
        private bool _neuZeichnenAngefordert;

        /// <summary>
        /// Gibt an, ob die CAD-Komponente initialisiert ist.
        /// </summary>
        public bool IstCADInitialisiert { get; set; }


        /// <summary>
        /// Gibt den Namen des anzuzeigenden CAD-Fensters an.
        /// </summary>
        public string Fenstername
        {
            get => _fensterName;
            set
            {
                _fensterName = value;
                // Every assignment is passed on to the model, including names that ZeichneNeu
                // later refuses to draw.
                _model.SetzeFenstername(value);
            }
        }


        /// <summary>
        /// Gibt den Namen des gerade aktiven CAD-Fensters an.
        /// </summary>
        public string FensternameAktiv { get; private set; }


        private readonly Model _model;

        /// <summary>
        /// Gibt die TaO-Datenklasse des Models zurück.
        /// </summary>
        public PositionsDaten TaObject => _model.TAObject;

        /// <summary>
        /// Konstruktor für ein neues CadViewModel.
        /// </summary>
        /// <param name="model">Das Isolink-Modell.</param>
        public CADViewModel(Model model)
        {
            _model = model;

            // Subscribed before the initial name is set, so the model can trigger redraws from the
            // start; they do nothing until IstCADInitialisiert is set.
            _model.AktuellePositionGeändert += AktuellePositionGeändert;
            _model.BerechnungAktualisiert += BerechnungAktualisiert;

            // Takes the model's stored name, and the setter writes that same value back to the
            // model.
            Fenstername = _model.Fenstername;


            // Stays empty until ZeichneNeu(string) has run at least once.
            FensternameAktiv = "";
        }


        #region Methoden
        /// <summary>
        /// Zeichnet das CAD-Fenster neu.
        /// </summary>
        public void ZeichneNeu()
        {
            // Uses the last requested name, even one that is not a known view.
            ZeichneNeu(Fenstername);
        }

        /// <summary>
        /// Zeichnet das CAD-Fenster mit dem angegebenen Namen neu.
        /// </summary>
        /// <param name="fensterName">Der Name des CAD-Fensters.</param>
        public void ZeichneNeu(string fensterName)
        {
            Fenstername = fensterName;
            // Always draws the model's current TaObject.
            ZeichneNeu(fensterName, TaObject);
            // Set after the draw attempt, even when drawing was skipped or failed.
            FensternameAktiv = fensterName;
        }

        /// <summary>
        /// Zeichnet das CAD-Fenster mit dem angegebenen Namen und der angegebenen Position neu.
        /// </summary>
        /// <param name="fensterName">Der Name des CAD-Fensters.</param>
        /// <param name="position">Die Position des CAD-Fensters.</param>
        public void ZeichneNeu(string fensterName, PositionsDaten position)
        {
            // The name is stored before the check below, so an unknown name such as "Foo" still
            // reaches the model, but nothing is drawn.
            Fenstername = fensterName;

            // The non-short-circuit | tests all nine names and the position list, whose window the
            // main window activates like an input window; the result is the same as with ||.
            if (fensterName == FensternameWand | fensterName == FensternameMaterial | fensterName == FensternameEinwirkungen |
                fensterName == FensternameVorsatzschicht | fensterName == FensternameTragschicht | fensterName == FensternameÖffnungen |
                fensterName == FensternameVerstärkungen | fensterName == FensternameAnker | fensterName == FensternameErgebnis |
                fensterName == "Position")
            {
                if (IstCADInitialisiert)
                {
                    // A null position is skipped without any report.
                    if (position is not null)
                        try
                        {
                            // While the facing-layer window draws, a closed polyline drawn in the
                            // CAD becomes a new facing layer; in every other window it is deleted.
                            position.VsTemp = fensterName == FensternameVorsatzschicht ? new Vorsatzschicht() : null;
                            position.ZeichneCAD(fensterName);
                        }
                        catch (Exception ex)
                        {
                            // The exception is reported and not rethrown, so the caller carries on
                            // as if the view had been drawn.
                            Fehler.Info("Fehler beim Zeichnen des Fensters " + fensterName, ex, true);
                        }
                }
            }
        }

        /// <summary>
        /// Zeichnet das CAD-Fenster mit dem angegebenen Namen und der angegebenen Positionsbezeichnung neu.
        /// </summary>
        /// <param name="fensterName">Der Name des CAD-Fensters.</param>
        /// <param name="positionName">Der Name der Positionsbezeichnung.</param>
        public void ZeichneNeu(string fensterName, string positionName)
        {
            // Every position whose ItemName matches is drawn in list order, so duplicates are
            // drawn one after another. If nothing matches, nothing happens and Fenstername stays
            // as it was.
            foreach (var position in _model.ProjektPositionsListe)
            {
                if (position.ItemName == positionName)
                {
                    ZeichneNeu(fensterName, position);
                }
            }
        }


        /// <summary>
        /// Zeichnet das CAD-Fenster mit dem angegebenen Namen neu.
        /// </summary>
        /// <param name="fensterName">Der Name des CAD-Fensters.</param>
        public void ZeichneCADFenster(string fensterName)
        {
            try
            {
                // Draws the current TaObject without the view-name check or the
                // IstCADInitialisiert check used by ZeichneNeu.
                TaObject.ZeichneCAD(fensterName);
            }
            catch (Exception ex)
            {
                Fehler.Info("Fehler beim Zeichnen des Fensters " + fensterName, ex, true);
            }
        }






        #endregion

        /// <summary>
        /// Zeichnet ein Vorsatzschicht-Fenster.
        /// </summary>
        /// <param name="position">Die Position der Vorsatzschicht.</param>
        /// <param name="vorsatzIndex">Der Index der Vorsatzschicht.</param>
        public void ZeichneVorsatzschicht(PositionsDaten position, int vorsatzIndex)
        {
            // No view-name check here, and Fenstername is not changed.
            if (IstCADInitialisiert)
            {
                if (position is not null)
                    try
                    {
                        // An out-of-range index or a failed cast to Schicht throws here and is
                        // caught below; the message then includes the index.
                        position.ZeichneSchichtFuerAusdruck((Schicht)position.Vorsatzschichten[vorsatzIndex]);
                    }
                    catch (Exception ex)
                    {
                        Fehler.Info("Fehler beim Zeichnen der Vorsatzschicht (Schicht-Index ist " + vorsatzIndex.ToString() + ")", ex, true);
                    }
            }
        }

        /// <summary>
        /// Behandelt das Ereignis, wenn die aktuelle Position geändert wird.
        /// </summary>
        /// <param name="sender">Der Sender des Ereignisses.</param>
        /// <param name="e">Die Ereignisargumente.</param>
        private void AktuellePositionGeändert(object sender, EventArgs e)
        {
            // Redraws the stored view with whatever TaObject the model now holds.
            ZeichneNeu();
        }

        /// <summary>
        /// Behandelt das Ereignis, wenn die aktuelle Position neu gerechnet wurde: die Zeichnung zeigt
        /// danach die geänderten Eingaben und Anker.
        /// </summary>
        /// <param name="sender">Der Sender des Ereignisses.</param>
        /// <param name="e">Die Ereignisargumente.</param>
        private void BerechnungAktualisiert(object sender, EventArgs e)
        {
            if (_neuZeichnenAngefordert)
                return;
            _neuZeichnenAngefordert = true;
            // Drawn after the input or CAD event that calculated, never inside it.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
            {
                ZeichneNeu();
                _neuZeichnenAngefordert = false;
            }));
        }
    }
}
