/*
 * Runs the project backstage menu. It hands the shared view model and itself to the child pages,
 * then coordinates saving. Speichere uses the changed flag, the ask flag and whether a real file
 * name was chosen to decide whether to ask, open the save dialog or write straight to
 * Einstellungen.DateiName; every successful save ends in SpeichereUnter(string).
 * SpeichereSicherheitskopie writes backup copies under a name marked with the backup substring,
 * and _keineSicherheitsKopie makes it return early while a user save runs. Tab focus events lead
 * to the help pane, to saving or to closing.
 */
using Sollavex.Gemeinsam.Logbuch;
using Sollavex.Gemeinsam.WPF.Sprache;
using Isolink.Projekt;
using System;
using System.Windows.Forms;
using Application = System.Windows.Application;

namespace Isolink.View.Steuerelemente
{
    public partial class Projekt : ActiproSoftware.Windows.Controls.Ribbon.Controls.Backstage
    {
        /// <summary>
        /// Main window set by Assoziiere; it must be called before saving or closing, since
        /// Speichere, SpeichereUnter(string) and the click handlers dereference it.
        /// </summary>
        private Hauptfenster _hauptfenster;
        /// <summary>
        /// Becomes true after the first non-backup save to a path; while false, saves go through
        /// the save dialog and the default folder comes from the recent-files list instead of the
        /// current file's directory.
        /// </summary>
        internal bool echterSpeicherNameVergeben;
        /// <summary>
        /// View model taken from DataContext in Assoziiere; while it is null, Speichere treats the
        /// project as unchanged.
        /// </summary>
        private ViewModels.ProjektViewModel _viewModel;
        /// <summary>
        /// True while a user save runs so that SpeichereSicherheitskopie returns at once; every
        /// return of Speichere and the end of the save-as handler set it back to false.
        /// </summary>
        internal bool _keineSicherheitsKopie = false;

        public Projekt()
        {
            InitializeComponent();
            // A fresh page has no user-chosen name, so the first save always opens the save
            // dialog.
            echterSpeicherNameVergeben = false;
        }

        /// <summary>
        /// Assoziiert die Projektseite am MainWindow
        /// </summary>
        /// <param name="hauptfenster">Mainwindow</param>
        public void Assoziiere(Hauptfenster hauptfenster)
        {
            // Local copy because the child Assoziiere methods take the page by ref, and this
            // cannot be passed by ref inside a class.
            Projekt project = this;
            _hauptfenster = hauptfenster;
            // Every child page gets the same view model instance that this page later reads when
            // saving.
            this.Drucken.DataContext = (ViewModels.ProjektViewModel)this.DataContext;
            this.Drucken.Assoziiere(ref hauptfenster, ref project);
            this.ProjektNeu.Assoziiere(ref _hauptfenster, ref project);
            this.ProjektNeu.DataContext = (ViewModels.ProjektViewModel)this.DataContext;
            this.ProjektÖffnen.DataContext = (ViewModels.ProjektViewModel)this.DataContext;
            this.ProjektÖffnen.Assoziiere(ref hauptfenster, ref project);
            this.ProgrammUpdate.DataContext = (ViewModels.ProjektViewModel)this.DataContext;
            this.ProgrammUpdate.Assoziiere(ref project);
            this.ProjektEigenschaften.DataContext = (ViewModels.ProjektViewModel)this.DataContext;
            this.ProjektExportieren.DataContext = (ViewModels.ProjektViewModel)this.DataContext;
            this.ProjektSpeichernBackstageTab.DataContext = (ViewModels.ProjektViewModel)this.DataContext;
            // Cached for the save methods; if DataContext is not yet a ProjektViewModel when
            // Assoziiere runs, this stays null.
            _viewModel = (ViewModels.ProjektViewModel)this.DataContext;
        }

        /// <summary>
        /// Speichert den Data Context
        /// </summary>
        /// <param name="nachfragen">Sind dialoge erwünscht</param>
        /// <returns >Yes, OK</returns>
        public System.Windows.Forms.DialogResult Speichere(bool nachfragen)
        {
            //Nachfragen = true: kommt von Ribbonfenster/Blob, false, kommt ausm Backstage
            // Gibt einen DialogResult zurück. Enthält der Dialog-Rückgabewert [No || OK]
            // darf das programm geschlossen werden, enthält er [Cancel], darf es nicht 
            // geschlossen werden.
            DialogResult rs = DialogResult.Cancel;
            // Blocks backup copies until the method returns, so no backup is written into the file
            // while this save is in progress.
            _keineSicherheitsKopie = true;
            // Zuerst überprüfen wir, ob das Projekt in einer Sicherungsdatei gespeichert
            // wurde oder nicht.  Es wird versucht die Sicherungsdatei zu löschen.
            string sicherheitskopie = "";
            if (Einstellungen.DateiName.Contains(Properties.Settings.Default.SicherheitsDateiSubstring))
            {
                // A project opened from a backup copy is saved under its original name: the
                // substring with the appended _ext is cut from the name, so folder\a.ext plus
                // substring plus _ext becomes folder\a.ext again. The backup file is deleted only
                // once the project has been written.
                sicherheitskopie = Einstellungen.DateiName;
                Einstellungen.DateiName = Einstellungen.DateiName.Replace(Properties.Settings.Default.SicherheitsDateiSubstring + $"_{Einstellungen.DateiEndung}", "");
            }
            // 1a. Keine Beachtung der GeaenderteEigenschaften (true) und soll nichts gespeichert werden
            if (!nachfragen && !echterSpeicherNameVergeben)
            {
                // Reached only when not asking and no real name exists; the save dialog opens even
                // if nothing changed.
                rs = SpeichereUnter();
                if (rs == DialogResult.Yes && sicherheitskopie != "")
                {
                    LöscheSicherheitskopie(sicherheitskopie);
                }
                _keineSicherheitsKopie = false;
                return rs;
            }
            // 1. Ausprogrammiert sind das aber nur die Propertywerte im Dialog. 
            bool dataChanged = false;
            if (_viewModel != null)
            {
                // With no view model the project counts as unchanged, so nothing is written and No
                // is returned.
                dataChanged = _viewModel.ProjektWurdeGeaendert;
            }

            if (!dataChanged)
            {
                // No means nothing was written but closing may go on;
                // OnProjektSpeichernButtonClick still calls Blob, with dataSaved false.
                rs = DialogResult.No;
                _keineSicherheitsKopie = false;
                return rs;
            }
            // 2. Vorhalt, ausprogrammiert ist nur noch der Yes/Nein/Abbrechen-Dialog
            rs = DialogResult.Yes;
            // Without asking, the answer is taken as Yes and the save goes ahead.
            if (nachfragen)
            {
                rs = System.Windows.Forms.MessageBox.Show(Lokalisation.GebeLaenderspezifischenText("Projekt.Speichern.Question"),
                        Lokalisation.GebeLaenderspezifischenText("Projekt.Speichern.Caption"), System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question);
            }

            // No: the user discards the changes and the caller may close without saving.
            if (rs == DialogResult.No)
            {
                _keineSicherheitsKopie = false;
                return rs;
            }

            if (rs == DialogResult.Cancel)
            {
                _keineSicherheitsKopie = false;
                return rs;
            }

            // 3. Nun wird das Projekt gefüllt und entsprechend gespeichert.
            _viewModel.SpeichereProjekt();

            // 3a. Bei Dateiname = "" wird auf Speichern unter gewechselt
            if (Einstellungen.DateiName == "")
            {
                // The dialog repeats until a file is written. When asking, the question is shown
                // again after each cancelled dialog, and No or Cancel there ends the loop. Without
                // asking, rs is reset to Yes, so the dialog simply reopens until the user saves.
                rs = SpeichereUnter();
                while (rs == DialogResult.Cancel)
                {
                    rs = DialogResult.Yes;
                    if (nachfragen)
                    {
                        rs = System.Windows.Forms.MessageBox.Show(Lokalisation.GebeLaenderspezifischenText("Projekt.Speichern.Question"),
                            Lokalisation.GebeLaenderspezifischenText("Projekt.Speichern.Caption"), System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question);
                    }
                    if (rs == DialogResult.No)
                    {
                        _keineSicherheitsKopie = false;
                        return rs;
                    }

                    if (rs == DialogResult.Cancel)
                    {
                        _keineSicherheitsKopie = false;
                        return rs;
                    }
                    rs = SpeichereUnter();
                }

                // Es wird auf den Tab "Projekt Eigenschaften" gewechselt
                ProjektEigenschaftenBackstageTab.IsSelected = true;
            }
            else
            {
                // Zuerst überprüfen wir, ob das Projekt in einer Siherungsdatei gespeichert
                // wurde oder nicht.  Es wird versucht die Sicherungsdatei zu löschen.
                if (Einstellungen.DateiName.Contains(Properties.Settings.Default.SicherheitsDateiSubstring))
                {
                    LöscheSicherheitskopie(Einstellungen.DateiName);
                    Einstellungen.DateiName = Einstellungen.DateiName.Replace(Properties.Settings.Default.SicherheitsDateiSubstring, "");
                }

                // Reached only when asking, since the non-asking case without a real name already
                // returned above; the same dialog loop as for an empty name follows.
                if (!echterSpeicherNameVergeben)
                {
                    rs = SpeichereUnter();
                    while (rs == DialogResult.Cancel)
                    {
                        rs = DialogResult.Yes;
                        if (nachfragen)
                        {
                            rs = System.Windows.Forms.MessageBox.Show(Lokalisation.GebeLaenderspezifischenText("Projekt.Speichern.Question"),
                                Lokalisation.GebeLaenderspezifischenText("Projekt.Speichern.Caption"), System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question);
                        }
                        if (rs == DialogResult.No)
                        {
                            _keineSicherheitsKopie = false;
                            return rs;
                        }
                        if (rs == DialogResult.Cancel)
                        {
                            _keineSicherheitsKopie = false;
                            return rs;
                        }
                        rs = SpeichereUnter();
                    }
                }
                else
                {
                    // The name was chosen by the user before, so the file is written in place
                    // without a dialog.
                    rs = SpeichereUnter(Einstellungen.DateiName);
                }
                _hauptfenster.MRibbon.IsApplicationMenuOpen = false;    // close the backstage view
            }
            if (rs == DialogResult.Yes && sicherheitskopie != "")
            {
                LöscheSicherheitskopie(sicherheitskopie);
            }
            _keineSicherheitsKopie = false;
            return rs;
        }

        /// <summary>
        /// Speichert eine Sicherungskopie des Projektes. 
        /// Voruassetzung: Der Dateiname muss eindeutig sein.
        /// </summary>
        public void SpeichereSicherheitskopie()
        {
            // Any failure is only logged, so a backup problem never interrupts the user's work.
            try
            {
                // Keinen Sicherungsspeichervorgang durchführen, wenn im Moment schon an der Datei 
                // gearbeitet wird.
                if (_keineSicherheitsKopie)
                {
                    return;
                }

                // Backup name examples, with ext standing for DateiEndung: a project stored as
                // C:\P\a.ext is backed up to C:\P\a.ext plus substring plus _ext. A name already
                // holding _ext loses it first, and if it then still holds the substring only _ext
                // is added back, so repeated backups of a backup reuse the same file.
                string dateiName = Einstellungen.DateiName;
                string dateiNameMitPfadUndEndung = "";
                // The project data is filled first, as in Speichere, so the backup holds the
                // current state.
                _viewModel.SpeichereProjekt();

                string pfad = GetIsokorbAktuellesSpeichernPfad();
                if (dateiName == "")
                {
                    // Unnamed projects get a fixed prefix placed in the current save folder.
                    dateiName = "ISOSICHER_";

                    dateiName = pfad + dateiName;
                }
                else if (dateiName.Contains($"_{Einstellungen.DateiEndung}"))
                {
                    dateiName = dateiName.Replace($"_{Einstellungen.DateiEndung}", "");
                }

                if (!dateiName.Contains(Properties.Settings.Default.SicherheitsDateiSubstring))
                {
                    dateiNameMitPfadUndEndung = dateiName + Properties.Settings.Default.SicherheitsDateiSubstring + $"_{Einstellungen.DateiEndung}";
                }
                else
                {
                    dateiNameMitPfadUndEndung = dateiName + $"_{Einstellungen.DateiEndung}";
                }
                // istSicherungskopie true leaves the recent list, the window's document name, the
                // changed flag and echterSpeicherNameVergeben untouched.
                SpeichereUnter(dateiNameMitPfadUndEndung, true);
            }
            catch (Exception ex)
            {
                Fehler.Info("Beim Speichern der Sicherungsdatei ist ein Fehler aufgetreten.", ex, true);
            }
        }

        /// <summary>
        /// Prüft, ob die angegebene Datei existiert und zu löschen ist
        /// </summary>
        /// <param name="dateiName">Der Name der Sicherheitskopie</param>
        public void LöscheSicherheitskopie(string dateiName)
        {
            // A missing file and any delete error are only logged, so callers carry on and strip
            // the substring from the name either way.
            System.IO.FileInfo fi = new System.IO.FileInfo(dateiName);
            try
            {
                if (fi.Exists)
                {
                    fi.Delete();
                }
                else
                {
                    Fehler.Info("Die Siherungsdatei konnte nicht gelöscht werden, da sie nicht vorhanden ist. " + dateiName);
                }
            }
            catch (System.IO.IOException ex)
            {
                Fehler.Info("Die Siherungsdatei konnte nicht gelöscht werden.", ex, true);
            }
            catch (Exception ex)
            {
                Fehler.Info("Die Siherungsdatei konnte nicht gelöscht werden.", ex, true);
            }
        }

        /// <summary>
        ///	erzeugt ein SaveFileDialog um die Datei zu speichern
        /// </summary>
        private System.Windows.Forms.DialogResult SpeichereUnter()
        {
            // Returns Yes after a write. It returns Cancel when the dialog is dismissed, when the
            // filter index is unexpected, or after logging any exception.
            DialogResult rs = DialogResult.Cancel;
            try
            {
                _viewModel.SpeichereProjekt();
                // Default file name, used when the project has no name.
                string projektname = "Projekt.Neu.Projekt";
                if (_viewModel.ProjektName != "")
                {
                    projektname = _viewModel.ProjektName;
                }

                string pfad = GetIsokorbAktuellesSpeichernPfad();
                // Only the name part of this path seeds the dialog, e.g. folder\a.ext gives a.
                string pfadUndDateiname = pfad + projektname + "." + Einstellungen.DateiEndung;

                System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog()
                {
                    FileName = System.IO.Path.GetFileNameWithoutExtension(pfadUndDateiname),
                    InitialDirectory = pfad,
                    Filter = "IsolinkDateien_*." + Einstellungen.DateiEndung + "|*." + Einstellungen.DateiEndung,
                    FilterIndex = 1,
                    DefaultExt = Einstellungen.DateiEndung,
                    AddExtension = true,
                    OverwritePrompt = true
                };

                if (System.Windows.Forms.DialogResult.OK == sfd.ShowDialog())
                {
                    // The chosen file is rebuilt from its folder and bare name, and the project
                    // extension is added back, so a typed extension is replaced: C:\P\a.txt
                    // becomes C:\P\a.ext.
                    string pfadUndDateinameNeu = System.IO.Path.GetDirectoryName(sfd.FileName) + "\\" + System.IO.Path.GetFileNameWithoutExtension(sfd.FileName);

                    // The filter has a single entry, so index 1 is the normal case; any other
                    // index is logged and treated as cancelled.
                    switch (sfd.FilterIndex)
                    {
                        case 1:
                            pfadUndDateinameNeu = pfadUndDateinameNeu + "." + Einstellungen.DateiEndung;
                            // Zuerst überprüfen wir, ob das Projekt in einer Siherungsdatei gespeichert
                            // wurde oder nicht.  Es wird versucht die Sicherungsdatei zu löschen.
                            if (Einstellungen.DateiName.Contains(Properties.Settings.Default.SicherheitsDateiSubstring))
                            {
                                // A project currently stored as a backup has that backup removed
                                // once the user picks a real file.
                                LöscheSicherheitskopie(Einstellungen.DateiName);
                            }
                            rs = SpeichereUnter(pfadUndDateinameNeu);
                            break;
                        default:
                            Fehler.Info("Falscher Dateityp: " + sfd.FilterIndex);
                            rs = DialogResult.Cancel;
                            break;
                    }
                }
                else
                {
                    rs = DialogResult.Cancel;
                }

                // The properties tab is selected after the dialog whether it saved or was
                // cancelled, but not after an exception.
                ProjektEigenschaftenBackstageTab.IsSelected = true;

                return rs;
            }
            catch (Exception ex)
            {
                Fehler.Info("Die Datei konnte nicht gespeichert werden.", ex, true);
                return DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Writes through Einstellungen.SpeichereUnter and always returns Yes. For a real save it
        /// also marks the name as user-chosen, adds it to the recent list, shows the bare file name
        /// as the window's document name and clears the changed flag.
        /// </summary>
        public System.Windows.Forms.DialogResult SpeichereUnter(string pfadUndDateiname, bool istSicherungskopie = false)
        {
            System.Windows.Forms.DialogResult rs = DialogResult.Yes;
            Einstellungen.SpeichereUnter(pfadUndDateiname);
            if (!istSicherungskopie)
            {
                if (!echterSpeicherNameVergeben)
                {
                    echterSpeicherNameVergeben = true;
                }               
                this.ProjektÖffnen.ProjektÖffnenZuletzt.FügeHinzu(pfadUndDateiname);
                _hauptfenster.DocumentName = Sollavex.Gemeinsam.Allgemein.Datei.GibDateiname(pfadUndDateiname);
                _viewModel.ProjektWurdeGeaendert = false;
            }
            return rs;
        }

        /// <summary>
        /// Calls StücklisteSummenTabelle on the view model first and fills the project data as in
        /// Speichere, so that it holds an entry for every position, then hands the positions, the
        /// saved flag and the event name to Einstellungen.Blob; the save handlers pass DataSaved or
        /// DataSavedAs.
        /// </summary>
        public void Blob(bool dataSaved, string blobEvent)
        {
            _viewModel.StücklisteSummenTabelle();
            _viewModel.SpeichereProjekt();
            Einstellungen.Blob(_viewModel.Positionen, dataSaved, blobEvent);
        }

        /// <summary>
        /// Once a real name exists the folder is that file's directory, otherwise the last folder
        /// from the recent-files list. If that folder does not exist, a fixed subfolder of the
        /// user's Documents folder is used and created when missing.
        /// </summary>
        public string GetIsokorbAktuellesSpeichernPfad()
        {
            string pfad;

            if (echterSpeicherNameVergeben)
            {
                pfad = System.IO.Path.GetDirectoryName(Einstellungen.DateiName);
            }
            else
            {
                pfad = this.ProjektÖffnen.ProjektÖffnenZuletzt.ZuletztVerwendeterSpeicherPfad();
            }

            // Wenn die Pfadangabe nicht mit einem \ endet, dann muss dieser hinzugefuegt werden
            if ((pfad != "") && (!pfad.EndsWith("\\")))
            {
                // Lets callers append a file name directly, e.g. C:\P becomes C:\P\.
                pfad += '\\';
            }
            // Wenn der Dateipfad immer noch nicht bekannt ist, da die Datei noch nie gespeichert wurde,
            // dann wir der Standardwert "Eigene Dateien" des Benutzers gesetzt.
            if (!System.IO.Directory.Exists(pfad))
            {
                // An empty path also lands here, because Directory.Exists returns false for it.
                string pfadBasis = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                pfad = pfadBasis + @"\Ihr Ordnername\";
                if (!System.IO.Directory.Exists(pfad))
                {
                    System.IO.Directory.CreateDirectory(pfad);
                }
            }
            return pfad;
        }
        #region Buttonklick für das Schliessen des Programmes

        /// <summary>
        /// Click bei Programm schliessen
        /// </summary>
        private void OnProgrammAusschaltenClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Shows help for this tab, then closes the main window; the backstage is closed only
            // if Application.Current.MainWindow is still non-null after Close.
            OnBackstageTabClick(sender, e);
            Application.Current.MainWindow.Close();
            if ((Application.Current.MainWindow != null))
                _hauptfenster.MRibbon.IsApplicationMenuOpen = false;    // close the backstage view
        }
        #endregion

        #region Buttonklick für Content

        internal void OnBackstageTabClick(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // The tab's x:Name is the help topic key, so renaming a tab in XAML changes which
                // help page opens; a sender that is not a BackstageTab is caught and logged.
                string name = ((ActiproSoftware.Windows.Controls.Ribbon.Controls.BackstageTab)(sender)).Name;
                _hauptfenster.AndockfensterHilfe.GeheZu(name);
            }
            catch (Exception ex)
            {
                Fehler.Info("Kontexthilfe konnte nicht geöffnet werden.", ex, true);
            }
        }

        /// <summary>
        /// User hat im Ribbon auf "Projekt speichern"  geklickt.
        /// </summary>
        internal void OnProjektSpeichernButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            _hauptfenster.AndockfensterHilfe.GeheZu("ProjektspeichernTab");
            // Speichere(false) never asks; Blob runs only if the result is not Cancel, with
            // dataSaved true only for Yes, when a file was written.
            DialogResult rs = this.Speichere(false);
            if (rs != DialogResult.Cancel)
            {
                this.Blob(rs == DialogResult.Yes, "DataSaved");
            }
        }
        /// <summary>
        /// User hat im Ribbon auf "Projekt speichern unter"  geklickt.
        /// </summary>
        internal void OnProjektSpeichernUnterButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Backups stay off while the dialog is open and are switched back on once it is done.
            _keineSicherheitsKopie = true;
            _hauptfenster.AndockfensterHilfe.GeheZu("ProjektSpeichernUnterTab");
            DialogResult rs = this.SpeichereUnter();
            if (rs != DialogResult.Cancel)
            {
                // DataSavedAs is reported only when the dialog did not end in Cancel.
                this.Blob(rs == DialogResult.Yes, "DataSavedAs");
            }
            ProjektEigenschaftenBackstageTab.IsSelected = true;
            _keineSicherheitsKopie = false;
        }
        #endregion
    }
}
