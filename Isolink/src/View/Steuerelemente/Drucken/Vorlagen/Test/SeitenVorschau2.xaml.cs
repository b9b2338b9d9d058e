/*
 * Code-behind for a page viewer whose flow document holds an image header and footer section.
 */
using System.Windows.Controls;

namespace Isolink.View.Steuerelemente.Drucken.Vorlagen.Test;

/// <summary>
/// Interaktionslogik für SeitenVorschau2.xaml
/// </summary>
public partial class SeitenVorschau2 : FlowDocumentPageViewer
{
    public SeitenVorschau2()
    {
        InitializeComponent();
    }
}
