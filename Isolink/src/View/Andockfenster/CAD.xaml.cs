/*
 * Hosts a DokumentDwg drawing control inside a docked tool window and forwards toolbar clicks to
 * that control's Befehle object. The constructor only resolves the template path. InitialisiereCAD
 * must run after the window is initialized: it creates the control, adds it to the grid, opens the
 * template if present, activates it and flags the view model. SchliesseFenster removes the
 * control from the grid, disposes it and clears the reference, so the click handlers do nothing
 * until InitialisiereCAD runs again. The static export methods start from the last export folder
 * in settings, let DokumentDwg change it by reference, and store a changed, non-empty result back.
 */
using System.IO;
using System.Windows;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using Sollavex.CAD.EngineDWG.WPF;
using Sollavex.Gemeinsam.Allgemein;
using Sollavex.Gemeinsam.Logbuch;
using Sollavex.Test.CAD.EngineDWG.InAndockfensterViaAPIsteuern;
using Isolink.Properties;
using Isolink.ViewModels;
using TA2_Calculation;

namespace Isolink.View.Andockfenster
{
    internal partial class CAD
    {
        /// <summary>
        /// Created on the first developer-version call to StarteCADsteuernBeispiel and reused on
        /// later calls.
        /// </summary>
        private CADsteuernBeispiel _cadSteuernBeispiel;

        /// <summary>
        /// Resolved once in the constructor, so changing the setting later does not affect an
        /// existing window.
        /// </summary>
        public string ZeichnungsPfadUndName { get; }

        /// <summary>
        /// Null before InitialisiereCAD and after SchliesseFenster, which is why every click
        /// handler checks for null first.
        /// </summary>
        public DokumentDwg DokumentDwgFenster { get; private set; }

        public CAD()
        {
            InitializeComponent();
            ZeichnungsPfadUndName = Datei.LöseVerzeichnis(Settings.Default.CadZeichnungVorlageDatei);
        }

        public void InitialisiereCAD()
        {
            // If the window has not finished initializing, nothing is created and the view model
            // flag stays unset.
            if (!IsInitialized)
                return;

            // The control takes the window's Width and Height as they are at this moment.
            DokumentDwgFenster = new DokumentDwg { Width = Width, Height = Height };
            DokumentDwgFenster.Initialisiere();
            FügeHinzuControl();
            // A missing template only reports the path; the control is still activated and the
            // view model is still marked as initialized.
            if (File.Exists(ZeichnungsPfadUndName))
                DokumentDwgFenster.ÖffneDatei(ZeichnungsPfadUndName);
            else
                Fehler.Info("" + ZeichnungsPfadUndName);
            DokumentDwgFenster.Aktiviere();

            // Direct cast: a DataContext of another type throws here, and a null DataContext
            // throws on the next line.
            var viewModel = (CADViewModel)DataContext;
            viewModel.IstCADInitialisiert = true;
        }

        public void FügeHinzuControl()
        {
            // Creates a plain control when called without InitialisiereCAD; that control never
            // gets Initialisiere or sizing.
            if (DokumentDwgFenster == null)
                DokumentDwgFenster = new DokumentDwg();
            GridFürCADcontrol.Children.Add(DokumentDwgFenster);
            // Forces a synchronous layout pass so the newly added control is measured before the
            // caller continues.
            UpdateLayout();
        }

        public void SchliesseFenster()
        {
            if (DokumentDwgFenster == null)
                return;
            GridFürCADcontrol.Children.Remove(DokumentDwgFenster);
            DokumentDwgFenster.Dispose();
            // Clearing the reference turns the click handlers into no-ops.
            DokumentDwgFenster = null;
        }

        public static void SchliesseCADcontrol()
        {
            // Static, so it acts on DokumentDwg as a whole rather than on this window's control.
            DokumentDwg.SchliesseService();
        }

        public void StarteCADsteuernBeispiel()
        {
            // Runs only when the developer-version setting is on.
            if (!Settings.Default.AnzeigenEntwicklerversion)
                return;
            if (_cadSteuernBeispiel == null)
                _cadSteuernBeispiel = new CADsteuernBeispiel();
            _cadSteuernBeispiel.Start();
        }

        public void StarteCADsteuernThermoanker()
        {
            if (!Settings.Default.AnzeigenEntwicklerversion)
                return;
            var viewModel = (CADViewModel)DataContext;
            if (viewModel != null && viewModel.TaObject != null)
            {
                viewModel.ZeichneCADFenster(viewModel.Fenstername);
            }
        }

        public void Verstecke()
        {
            Visibility = Visibility.Hidden;
        }

        public void Zeige()
        {
            Visibility = Visibility.Visible;
        }

        public static void SpeichereAlsPdf(string projektDateiName = null)
        {
            string pfad = Settings.Default.PfadExportierenLetzter;
            // A null name becomes an empty string, so DokumentDwg never receives null.
            if (projektDateiName == null)
                projektDateiName = "";
            DokumentDwg.SpeichereAlsPdf(ref pfad, projektDateiName);
            MerkePfad(pfad);
        }

        public static void SpeichereAlsDwg(string projektDateiName = null)
        {
            string pfad = Settings.Default.PfadExportierenLetzter;
            if (projektDateiName == null)
                projektDateiName = "";
            DokumentDwg.SpeichereAlsDwg(ref pfad, projektDateiName);
            MerkePfad(pfad);
        }

        /// <summary>
        /// Redraws each position before saving it, so each DWG file holds that position's drawing.
        /// The pfad chosen by one save is the start folder for the next. With no positions nothing
        /// is saved and the setting is unchanged.
        /// </summary>
        public static void SpeichereAlsDwg(ProjektViewModel viewModel, string projektDateiName = null)
        {
            string pfad = Settings.Default.PfadExportierenLetzter;
            if (projektDateiName == null)
                projektDateiName = "";
            foreach (PositionsDaten position in viewModel.Positionen)
            {
                position.ZeichneCAD("");
                // For example, with two positions, two files are written, each name built from
                // projektDateiName and that position's ItemName.
                string dateiName = projektDateiName + position.ItemName;
                DokumentDwg.SpeichereAlsDwg(ref pfad, dateiName);
            }
            MerkePfad(pfad);
        }

        public static void SpeichereAlsDxf(string projektDateiName = null)
        {
            string pfad = Settings.Default.PfadExportierenLetzter;
            if (projektDateiName == null)
                projektDateiName = "";
            DokumentDwg.SpeichereAlsDxf(ref pfad, projektDateiName);
            MerkePfad(pfad);
        }

        private static void MerkePfad(string pfad)
        {
            // Example: with the setting at C:\A, a returned C:\B is stored, while an empty or null
            // result keeps C:\A.
            if (!string.IsNullOrEmpty(pfad) && pfad != Settings.Default.PfadExportierenLetzter)
                Settings.Default.PfadExportierenLetzter = pfad;
        }

        private void AuswählenNormal_OnClick(object sender, ExecuteRoutedEventArgs e)
        {
            DokumentDwgFenster?.Befehle.Auswählen_Normal();
        }

        private void AuswählenKeine_OnClick(object sender, ExecuteRoutedEventArgs e)
        {
            DokumentDwgFenster?.Befehle.Auswählen_Keine();
        }

        private void VerschiebenModus_OnClick(object sender, ExecuteRoutedEventArgs e)
        {
            DokumentDwgFenster?.Befehle.VerschiebenModus();
        }

        private void ZeichnenMitGitter_OnClick(object sender, ExecuteRoutedEventArgs e)
        {
            if (DokumentDwgFenster == null)
                return;
            // Flips the grid flag and mirrors it onto the button's IsChecked, so the toggle shows
            // the control's actual state.
            DokumentDwgFenster.Befehle.IstZeichnenMitGitter = !DokumentDwgFenster.Befehle.IstZeichnenMitGitter;
            ZeichnenMitGitter.IsChecked = DokumentDwgFenster.Befehle.IstZeichnenMitGitter;
        }

        private void ObjektKopiere_OnClick(object sender, ExecuteRoutedEventArgs e)
        {
            DokumentDwgFenster?.Befehle.Kopieren();
        }

        private void ObjektAusschneiden_OnClick(object sender, ExecuteRoutedEventArgs e)
        {
            DokumentDwgFenster?.Befehle.Ausschneiden();
        }

        private void ObjektEinfügen_OnClick(object sender, ExecuteRoutedEventArgs e)
        {
            DokumentDwgFenster?.Befehle.Einfügen();
        }

        private void ObjektLösche_OnClick(object sender, ExecuteRoutedEventArgs e)
        {
            DokumentDwgFenster?.Befehle.Löschen();
        }

        private void ZeichnenOrthogonal_OnClick(object sender, ExecuteRoutedEventArgs e)
        {
            if (DokumentDwgFenster == null)
                return;
            // Same toggle pattern as the grid button: the command flag is the source and the
            // button only reflects it.
            DokumentDwgFenster.Befehle.IstZeichnenOrthogonal = !DokumentDwgFenster.Befehle.IstZeichnenOrthogonal;
            ZeichnenOrthogonal.IsChecked = DokumentDwgFenster.Befehle.IstZeichnenOrthogonal;
        }

        private void ZeichnenPolylinie_OnClick(object sender, ExecuteRoutedEventArgs e)
        {
            DokumentDwgFenster?.Befehle.ZeichnenPolylinie();
        }

        private void ZoomAlles_OnClick(object sender, ExecuteRoutedEventArgs e)
        {
            DokumentDwgFenster?.Befehle.ZoomAlles();
        }

        private void ZoomFenster_OnClick(object sender, ExecuteRoutedEventArgs e)
        {
            DokumentDwgFenster?.Befehle.ZoomFenster();
        }

        private void ZoomVergrößern_OnClick(object sender, ExecuteRoutedEventArgs e)
        {
            DokumentDwgFenster?.Befehle.ZoomVergrößern();
        }

        private void ZoomVerkleinern_OnClick(object sender, ExecuteRoutedEventArgs e)
        {
            DokumentDwgFenster?.Befehle.ZoomVerkleinern();
        }
    }
}
