/*
 * Code-behind for a page viewer whose flow document holds a header with a 40-pixel-high image and
 * a footer.
 */
using System.Windows.Controls;

namespace Isolink.View.Steuerelemente.Drucken.Vorlagen.Test
{
    /// <summary>
    /// Interaktionslogik für SeitenVorschau.xaml
    /// </summary>
    public partial class SeitenVorschau : FlowDocumentPageViewer
    {
        public SeitenVorschau()
        {
            InitializeComponent();
        }
    }
}
