/*
 * Code-behind for a page viewer holding an empty flow document; it only loads its markup.
 */
using System.Windows.Controls;

namespace Isolink.View.Steuerelemente.Drucken.Vorlagen.Test;

/// <summary>
/// Interaktionslogik für SeitenVorschauReportAnsehen.xaml
/// </summary>
public partial class SeitenVorschauReportAnsehen : FlowDocumentPageViewer
{
    public SeitenVorschauReportAnsehen()
    {
        InitializeComponent();
    }
}
