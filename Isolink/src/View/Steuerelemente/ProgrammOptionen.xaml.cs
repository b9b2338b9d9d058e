/*
 * Connects the ribbon options controls to the ProgrammOptionenViewModel held in DataContext and to
 * Properties.Settings.Default. On load, the language box is preselected from the saved
 * abbreviation. Choosing a language applies it through Lokalisation, stores it in the settings and
 * notifies the view model. The auto-save box maps its index to a boolean that goes to both the
 * view model and the settings. Both buttons only forward to view model reset methods. DataContext
 * must be null or a ProgrammOptionenViewModel, because every handler casts it directly.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using Sollavex.Gemeinsam.WPF.Sprache;
using WPFLocalizeExtension.Engine;

namespace Isolink.View.Steuerelemente
{
    /// <summary>
    /// Interaktionslogik für ProgrammOptionen.xaml
    /// </summary>
    public partial class ProgrammOptionen
    {
        private readonly Dictionary<int, string> _sprachen;

        public ProgrammOptionen()
        {
            _sprachen = new Dictionary<int, string>
                        {
                            { 0, "ja" }, { 1, "nein" }
                        };
            InitializeComponent();
        }

        /// <summary>
        ///     Ändert die Sprache der Anwendung.
        /// </summary>
        /// <param name="sprachKürzel">Die Sprache, in welche die Anwendung geändert werden soll.</param>
        private void SetzeSprache(string sprachKürzel)
        {
            if (!string.IsNullOrEmpty(sprachKürzel) &&
                !sprachKürzel.Equals(CultureInfo.CurrentCulture.ToString()))
            {
                LocalizeDictionary.Instance.SetCurrentThreadCulture = true;
                LocalizeDictionary.Instance.Culture = new CultureInfo(sprachKürzel);
            }
        }

        private void ProgrammOptionen_OnLoaded(object sender, RoutedEventArgs e)
        {
            // A negative index means the saved abbreviation is not a supported language, so the
            // box keeps its current selection. Setting SelectedIndex also raises SelectionChanged,
            // which runs the language handler below, subject to its IsVisible check.
            int index = Lokalisation.GibIndexDerUnterstütztenSprache(Properties.Settings.Default.Sprachkürzel);
            if (index >= 0)
            {
                Sprache.SelectedIndex = index;
            }
        }

        private void Sprache_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Durch eine Änderung der Ribbon-Gruppeneinstellung kann ein SelectionChanged ohne das Kontrolle angezeigt wird 
            // ausgelöst werden (Fürher, wenn sich die SortingMode änderte.). Die Abfrage "IsVisible" soll verhindern, dass 
            // in diesem Fall der unten stehende Code ausgeführt wird.
            if (IsVisible)
            {
                var box = (System.Windows.Controls.ComboBox)sender;
                // Index -1 means nothing is selected, for example after the items are cleared.
                if (box != null && box.SelectedIndex > -1)
                {
                    // Items are KulturInfo objects, and the culture's Name, such as "de-DE", is
                    // the abbreviation that gets checked and stored.
                    string kürzel = (box.SelectedItem as KulturInfo).CultureInfo.Name;
                    if (Lokalisation.IstSpracheUnterstützt(kürzel))
                    {
                        // Sprache setzen und in den Benutzereinstellungen speichern
                        Lokalisation.SetzeSprache(kürzel);
                        // This only changes the in-memory settings value; this handler does not
                        // call Save.
                        Properties.Settings.Default.Sprachkürzel = kürzel;
                        ViewModels.ProgrammOptionenViewModel viewModel =
                            (ViewModels.ProgrammOptionenViewModel)this.DataContext;
                        // The view model is notified last, after the language and the setting have
                        // already changed.
                        viewModel?.SprachEigenschaftGeändert();
                    }
                }
            }
        }

        private void AutomatischesSpeichern_OnSelectionChanged(object sender,
                                                               System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var box = (System.Windows.Controls.ComboBox)sender;
            var mvm = (ViewModels.ProgrammOptionenViewModel)this.DataContext;

            if (mvm != null)
            {
                // Index 0 means true and 1 means false. Any other index, such as -1, keeps the
                // view model's current value, and that value is still copied to the settings
                // below.
                if (box.SelectedIndex == 0)
                {
                    mvm.AutomatischesSpeichern = true;
                }
                else if (box.SelectedIndex == 1)
                {
                    mvm.AutomatischesSpeichern = false;
                }

                Properties.Settings.Default.AutoSpeichern = mvm.AutomatischesSpeichern;
            }
        }

        /// <summary>
        /// ExecuteRoutedEventArgs is the Actipro ribbon button's click argument. The reset itself
        /// happens in the view model, and nothing happens when DataContext is null.
        /// </summary>
        private void Werkseinstellungen_OnClick(object sender, ExecuteRoutedEventArgs e)
        {
            var mvm = (ViewModels.ProgrammOptionenViewModel)this.DataContext;

            if (mvm != null)
            {
                mvm.WerkeinstellungenZurücksetzenButtonClicked();
            }
        }

        /// <summary>
        /// Like the factory reset, this only forwards to the view model when one is present.
        /// </summary>
        private void ZuletztGespeichert_OnClick(object sender, ExecuteRoutedEventArgs e)
        {
            var mvm = (ViewModels.ProgrammOptionenViewModel)this.DataContext;

            if (mvm != null)
            {
                mvm.BenutzerProfilZurücksetzenButtonClicked();
            }
        }
    }
}
