/*
 * Code-behind for a page viewer holding an empty flow document; it only loads its markup.
 */
using System.Windows.Controls;

namespace Isolink.View.Steuerelemente.Drucken.Vorlagen.Test;

/// <summary>
/// Interaktionslogik für SeitenVorschau3FlowDocument.xaml
/// </summary>
public partial class SeitenVorschau3FlowDocument : FlowDocumentPageViewer
{
    public SeitenVorschau3FlowDocument()
    {
        InitializeComponent();
    }
}
