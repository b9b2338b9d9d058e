using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Sollavex.Gemeinsam.Allgemein;
using Sollavex.Gemeinsam.WPF.Sprache;
using Isolink.Projekt;
using MessageBox = System.Windows.MessageBox;

namespace Isolink.View.Steuerelemente;

/// <summary>
/// Eintrag der Liste der zuletzt geöffneten Projekte
/// </summary>
internal partial class ProjektÖffnenZuletztElement
{
    #region Private Variablen
    private ProjektÖffnen _projektÖffnen;

    private ZuletztGeöffneteDateien _zuletztGeöffneteDateien;
    #endregion

    #region Öffentliche Methoden

    /// <summary>
    /// Konstruktor
    /// </summary>
    public ProjektÖffnenZuletztElement()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Benötigte Assozationen
    /// Vor der Verwendung der Methoden benötigt um die Benutzersteuerung zu Ermöglichen
    /// </summary>
    /// <param name="projektÖffnen">Referenz auf die abhängige Klasse</param>
    /// <param name="zuletztGeöffneteDateien"></param>
    public void Assoziiere(ref ProjektÖffnen projektÖffnen, ref ZuletztGeöffneteDateien zuletztGeöffneteDateien)
    {
        _projektÖffnen = projektÖffnen;
        _zuletztGeöffneteDateien = zuletztGeöffneteDateien;
    }

    #region MouseEvents
    /// <summary>
    /// User kann einen Eintrag anklicken und es wird die datei geöffnet
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void UIElement_OnMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        var aktualisiereFensterAnzeige = false;

        if (sender is DockPanel panel && !String.IsNullOrEmpty(panel.Uid))
        {
            var dateiName = panel.Uid;

            if (!String.IsNullOrEmpty(dateiName) && dateiName.Contains(@".isolinkJson"))
            {
                dateiName = dateiName.Remove(0, dateiName.IndexOf('\n') + 1);
            }

            if (Sollavex.Gemeinsam.Allgemein.Datei.IstDateiVorhanden(dateiName))
            {
                _projektÖffnen.ÖffneDatei(dateiName);
            }
            else
            {
                var ergebnisMessageBox =
                    MessageBox.Show(
                        Lokalisation.GebeLaenderspezifischenText(@"Dateiöffnen Dateinamen ist unbekannt") +
                        "\n" + dateiName,
                        Lokalisation.GebeLaenderspezifischenText(@"Hinweis"),
                        MessageBoxButton.YesNoCancel, MessageBoxImage.Hand);

                if (ergebnisMessageBox == MessageBoxResult.Yes)
                {
                    //aus liste löschen
                    ArrayList liste = _zuletztGeöffneteDateien.DateienZuletztGeöffnet;
                    if (dateiName != null)
                    {
                        liste.Remove(dateiName);
                    }
                    _zuletztGeöffneteDateien.DateienZuletztGeöffnet = liste;

                    aktualisiereFensterAnzeige = true;
                }
            }
        }

        if (aktualisiereFensterAnzeige)
        {
            _zuletztGeöffneteDateien.AktualisiereDateiliste();
            _projektÖffnen.ProjektÖffnenZuletzt.Fülle();
        }
    }

    /// <summary>
    /// Highlighten beim reingehen mit der Maus
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void UIElement_OnMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
    {
        Background = SystemColors.ControlLightBrush;
    }

    /// <summary>
    /// Rausgehen mit der Maous
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void UIElement_OnMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
    {
        Background = SystemColors.WindowBrush;
    }

    #endregion

    #endregion
}

/// <inheritdoc />
/// <summary>
/// Erstellt eine Liste von zuletzt verwendeten Pläne
/// </summary>
public partial class ProjektÖffnenZuletzt 
{
    #region Private Variablen
  
    /// <summary>
    /// Zugriff auf überliegendes Projekt fenster
    /// </summary>
    private ProjektÖffnen _projektÖffnen;

    /// <summary>
    /// ListeMit den letzten Datei Elementen
    /// </summary>
    private List<ProjektÖffnenZuletztElement> _dateiElemente;

    /// <summary>
    /// Logik'busines'objekt für die zuletztGeöffnete Dateien
    /// </summary>
    private readonly ZuletztGeöffneteDateien _zuletztGeöffneteDateien;
    #endregion

    #region Öffentliche Methoden

    #region Methoden von Basisklasse überschreiben
    /// <summary>
    /// Konstruktor
    /// </summary>
  public ProjektÖffnenZuletzt()
  {
    InitializeComponent();

    _dateiElemente = new List<ProjektÖffnenZuletztElement>();
    _zuletztGeöffneteDateien = new ZuletztGeöffneteDateien();
  }
  #endregion

  #region Benötigte Assoziationen

  /// <summary>
  /// Zugriff auf Datenmodel und alle vorhandenen Controls des Hauptfensters
  /// </summary>
  /// <param name="projektÖffnen">Referenz auf die abhängige Klasse</param>
  public void Assoziiere(ref ProjektÖffnen projektÖffnen)
  {
    _projektÖffnen = projektÖffnen;
    _zuletztGeöffneteDateien.Assoziiere(ref _projektÖffnen,ref _dateiElemente);
  }
  #endregion

  #region Sonstige Methoden

  /// <summary>
  /// Liste 
  /// </summary>
  public void Fülle()
  {
    //Geht Liste durch und fügt sie im Panel hinzu.
    Panel.Children.Clear();
    foreach (var item in _dateiElemente)
    {
      Panel.Children.Add(item);
    }
  }

  /// <summary>
  /// Fügt der Liste ein neues Element hinzu
  /// </summary>
  /// <param name="dateiPfadUndName"></param>
  public void FügeHinzu(string dateiPfadUndName)
  {
    _zuletztGeöffneteDateien.FügeHinzu(dateiPfadUndName);
    Fülle();
  }

  /// <summary>
  /// Von Aussen per Property abrufbar, für den seleltierallenDialog.
  /// </summary>
  /// <returns></returns>
  public string ZuletztVerwendeterSpeicherPfad()
  {
    return _zuletztGeöffneteDateien.ZuletztVerwendeterSpeicherPfad();
  }
  #endregion

  #endregion

  #region Private Methoden

  private void ProjektÖffnenZuletzt_OnLoaded(object sender, RoutedEventArgs e)
  {
    if (IsVisible)
    {
      _zuletztGeöffneteDateien.Initialisiere();
      Fülle();
    }
  }

  #endregion

}
