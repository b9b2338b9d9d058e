/*
 * Exports the current drawing through the CAD class in three formats, each using the project file
 * name from the view model in DataContext. PDF and DXF pass the file name straight through, while
 * DWG takes a separate path that depends on a marker text in the project remark.
 */
using System.Windows;
using Isolink.View.Andockfenster;
using Isolink.ViewModels;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;

namespace Isolink.View.Steuerelemente
{
    /// <summary>
    ///     Interaction logic for ProjektExportieren.xaml
    /// </summary>
    public partial class ProjektExportieren
    {
        private ProjektViewModel _viewModel;

        /// <summary>Initialisiert eine neue Instanz der ProjektExportieren-Klasse.</summary>
        public ProjektExportieren()
        {
            InitializeComponent();
        }

        private void SpeichereAlsPdfClick(object sender, RoutedEventArgs e)
        {
            var entwurf = (ProjektViewModel)DataContext;
            CAD.SpeichereAlsPdf(entwurf.ProjektDateiName);
        }

        private void SpeichereAlsDwgClick(object sender, RoutedEventArgs e)
        {
            var entwurf = (ProjektViewModel)DataContext;
            // When the marker is present, it is removed from the remark, the DWG overload that
            // takes the view model is used, and the active CAD window is redrawn; otherwise only
            // the file name is passed.
            if (entwurf.ProjektBemerkung.Contains("Speichern as DWG"))
            {
                // Das ist nur bei der ersten Ausgabe so.
                entwurf.ProjektBemerkung = entwurf.ProjektBemerkung.Replace("Speichern as DWG", "");
                CAD.SpeichereAlsDwg(entwurf, entwurf.ProjektDateiName);
                entwurf.CadViewModel.ZeichneNeu(entwurf.CadViewModel.FensternameAktiv);
            }
            else
            {
                CAD.SpeichereAlsDwg(entwurf.ProjektDateiName);
            }
        }

        private void SpeichereAlsDxfClick(object sender, RoutedEventArgs e)
        {
            var entwurf = (ProjektViewModel)DataContext;
            CAD.SpeichereAlsDxf(entwurf.ProjektDateiName);
        }
    }
}
