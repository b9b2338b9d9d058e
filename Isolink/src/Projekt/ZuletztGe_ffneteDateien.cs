/*
 * Keeps the recently opened files as one semicolon-separated application setting and mirrors them
 * into backstage list elements. Assoziiere must run first, because AktualisiereDateiliste reads,
 * grows and shrinks the element list it hands over. FügeHinzu moves or inserts a path at the
 * front, trims the list to the configured maximum, writes the setting back and refreshes the
 * elements. ZuletztVerwendeterSpeicherPfad returns the folder of the newest entry.
 */
#region DefaultDatei

using System;
using System.Collections;
using Sollavex.Gemeinsam.Allgemein;
using System.Collections.Generic;
using Isolink.View.Steuerelemente;
using Isolink.ViewModels;

/// <summary>
/// Der Namensraum der Datei <code>ZuletztGeöffneteDateien.cs</code> für die Anwendung <i>Isolink</i>
/// </summary>
namespace Isolink.Projekt
{
    /// <summary>
    /// Diese Klasse verwaltet die zuletzt im Backstage der Anwendung geöffneten Dateien.
    /// </summary>
    internal class ZuletztGeöffneteDateien
    {
        #region Felder
        private List<ProjektÖffnenZuletztElement> _dateiElemente;
        private ProjektÖffnen _projektÖffnen;
        #endregion

        #region Eigenschaften
        /// <summary>
        /// Die Zuletzt im Backstage geöffneten Dateien
        /// </summary>
        public ArrayList DateienZuletztGeöffnet
        {
            get
            {
                // Split always yields at least one entry, so an empty setting gives one empty
                // string. With a maximum of 5, the setting "a;b" becomes ["a","b","","",""]; a
                // longer list is not trimmed here.
                var dzg = new ArrayList(Properties.Settings.Default.DateienZuletztGeöffnet.Split(';'));
                // sind Elemente unbesetzt, dann werden "leere" Strings einsepeichert
                if (dzg.Count < Properties.Settings.Default.DateienZuletztGeöffnetAnzahlMaximum)
                {
                    var aufzufüllenAnzahl = Properties.Settings.Default.DateienZuletztGeöffnetAnzahlMaximum - dzg.Count;
                    for (var cntr0 = 0; cntr0 < aufzufüllenAnzahl; cntr0++)
                        dzg.Add("");
                }
                return dzg;
            }
            // Padding entries become trailing separators, so "a;b;;;" splits back into the same
            // padded list.
            set
            {
                // Eintrag im Format: Datei1;Datei2;Datei3,...
                Properties.Settings.Default.DateienZuletztGeöffnet =
                                                           String.Join(";", value.ToArray());
            }
        }

        #endregion

        #region Methoden

        #region Assoziiere
        /// <summary>
        /// Zum projektÖffnen zugehörige Daten (Dateipfade und angezeigter Datei-Name) asoziiieren
        /// und ein <see cref="ProjektÖffnenZuletztElement"/> anzeigen.
        /// </summary>
        /// <param name="projektÖffnen"><see cref="ProjektÖffnen"/></param>
        /// <param name="dateiElemente">
        /// Liste von DOckPanel mit Button zum Öffnen bereits geöffneter Projekte</param>
        public void Assoziiere(ref ProjektÖffnen projektÖffnen, ref List<ProjektÖffnenZuletztElement> dateiElemente)
        {
            // The caller's list object is kept, not a copy, so the elements added and removed
            // below are seen by the caller.
            _dateiElemente = dateiElemente;
            _projektÖffnen = projektÖffnen;
        }
        #endregion

        #region Initialisiere
        /// <summary>
        /// Startinitialisierung der Projektverwalter Ansicht
        /// </summary>
        public void Initialisiere()
        {
            //  sichtbare Dateiliste aktualisieren 
            AktualisiereDateiliste();
        }
        #endregion

        #region AktualisiereDateiliste
        /// <summary>
        /// Die  <see cref="ProjektÖffnen"/>.DateiListe aktualisieren
        /// </summary>
        public void AktualisiereDateiliste()
        {
            var dzg = new ArrayList();
            dzg.AddRange(DateienZuletztGeöffnet);
            //zugehöze DatenModel aktualisieren
            for (var cntr0 = 0; cntr0 < dzg.Count; cntr0++)
            {
                var dateiPfadUndName = (string)dzg[cntr0];
                if (!String.IsNullOrEmpty(dateiPfadUndName))
                {
                    ProjektÖffnenZuletztElement dockPanel;
                    // An element at the same position is reused; a missing one is created, tied to
                    // this instance and appended.
                    if (cntr0 > (_dateiElemente.Count - 1))
                    {
                        // sollte neues Model erfordern (ergänze Liste)
                        dockPanel = new ProjektÖffnenZuletztElement();
                        var zuletztGeöffneteDateien = this;
                        dockPanel.Assoziiere(ref _projektÖffnen, ref zuletztGeöffneteDateien);
                        _dateiElemente.Add(dockPanel);
                    }
                    else
                    {
                        // ein bereits bestehendes Model aktualisieren
                        dockPanel = _dateiElemente[cntr0];
                    }
                    dockPanel.DockPanel.Uid = dateiPfadUndName;

                    // Dateiname
                    dockPanel.Datei.Text = Datei.GibDateiname(dateiPfadUndName);
                    dockPanel.Datei.Uid = dateiPfadUndName;

                    // Dateipfad (ggf. gekürzt)
                    dockPanel.Pfad.Text = Datei.GibPfad(dateiPfadUndName);
                    dockPanel.Pfad.Uid = dateiPfadUndName;
                }
                else
                {
                    // nicht benötigte Elemente löschen
                    if (_dateiElemente.Count > cntr0)
                    {
                        _dateiElemente.RemoveAt(cntr0);
                        // The decrement makes the loop revisit the same empty entry, so every
                        // element from this position onward is removed. Example: with 3 elements
                        // and entries ["a","",""], index 1 removes elements 1 and 2.
                        cntr0--;
                    }
                }
            }
        }
        #endregion

        #region FügeHinzu
        /// <summary>
        /// In die Liste der zuletzt geöffneten Dateien eine neue bekannte Datei hinzufügen
        /// und die Liste bei Bedarf von überzähligen längstens vernwendeten Dateien bereinigen.
        /// </summary>
        /// <param name="dateiPfadUndName">
        /// der absolute Pfad und der Name der neu hinzuzufügenden Datei
        /// </param>
        public void FügeHinzu(string dateiPfadUndName)
        {
            var dzg = DateienZuletztGeöffnet;
            // An existing path is moved to the front, and the list length stays the same.
            if (dzg.Contains(dateiPfadUndName))
            {
                // bereits existierende Dateien ggf. neu sortieren
                dzg.Remove(dateiPfadUndName);
                dzg.Insert(0, dateiPfadUndName);
            }
            else
            {
                dzg.Insert(0, dateiPfadUndName);
                // das Element hinter der maximalen Anzahl entfernen
                dzg.RemoveAt(Properties.Settings.Default.DateienZuletztGeöffnetAnzahlMaximum);
            }
            DateienZuletztGeöffnet = dzg;

            AktualisiereDateiliste();
        }
        #endregion

        #region LetztenSpeicherOrtHolen
        public string ZuletztVerwendeterSpeicherPfad()
        {
            var dzg = DateienZuletztGeöffnet;
            // Index 0 always exists because Split returns at least one entry. An empty string,
            // meaning no file yet, is returned unchanged.
            var outStr = (string)dzg[0];
            if (outStr != "")
            {
                outStr = Datei.GibPfad(outStr);
            }
            return outStr;
        }
        #endregion
        #endregion //Methoden
    }
}
#endregion
