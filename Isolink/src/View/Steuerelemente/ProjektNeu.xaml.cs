/*
 * Replaces the current project with an empty one after offering to save it. Assoziiere must be
 * called before any click, because the handler uses the stored main window and project; the view
 * model is read from DataContext at click time. On Cancel nothing is reset, but the project
 * properties tab in the backstage is still selected.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Sollavex.Gemeinsam.WPF.Sprache;
using Isolink.View;
using Isolink.ViewModels;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;

namespace Isolink.View.Steuerelemente
{
    /// <summary>
    /// Interaction logic for ProjektNeu.xaml
    /// </summary>
    public partial class ProjektNeu
    {
        private Hauptfenster _hauptfenster;
        private Projekt _projekt;

        /// <summary>Initialisiert eine neue Instanz der ProjektNeu -Klasse.</summary>
        public ProjektNeu()
        {
            InitializeComponent();
        }

        /// <summary>Verknüpft die benötigten Objekte in richtiger Reihenfolge.</summary>
        /// <param name="hauptfenster">Hauptfenster</param>
        /// <param name="projekt">Projekt</param>
        public void Assoziiere(ref Hauptfenster hauptfenster, ref Projekt projekt)
        {
            _hauptfenster = hauptfenster;
            _projekt = projekt;
        }

        /// <summary>
        /// Fragt beim Klicken an, ob existierendes Projekt gespeichert werden soll, und erzeugt danach ein neues Projekt.
        /// </summary>
        internal void OnProjektNeuButtonClick(object sender, ExecuteRoutedEventArgs e)
        {
            var entwurf = (ProjektViewModel)DataContext;
            // Captured before Speichere, so it reflects the project as it was before the save
            // prompt.
            var projektWurdeGeaendert = entwurf.ProjektWurdeGeaendert;

            var dr = _projekt.Speichere(true);

            if (dr != DialogResult.Cancel)
            {
                if (projektWurdeGeaendert)
                {
                    _projekt.Blob(dr == DialogResult.Yes, "Datei geschlossen");
                }

                entwurf?.ErzeugeNeuesProjekt();
                // Clears the real-name mark and the settings file name, so no earlier file name
                // stays attached to the new project.
                _projekt.echterSpeicherNameVergeben = false;
                Isolink.Projekt.Einstellungen.DateiName = "";

                _hauptfenster.DocumentName = Lokalisation.GebeLaenderspezifischenText("Neues Projekt");
                entwurf.CadViewModel.ZeichneNeu();
            }
            // Runs for every outcome, including Cancel, so the user always lands on the properties
            // tab.
            _projekt.ProjektEigenschaftenBackstageTab.IsSelected = true;

            if (dr != DialogResult.Cancel)
            {
                _hauptfenster.PositionListe.PositionSteuerelement.SelektiereErstePosition();
                // Reset after all setup steps, so the new project counts as unchanged.
                entwurf.ProjektWurdeGeaendert = false;
            }
        }
    }
}
