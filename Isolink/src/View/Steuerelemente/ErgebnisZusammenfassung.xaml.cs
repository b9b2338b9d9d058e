/*
 * Results summary view whose code-behind only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Isolink.View.Steuerelemente
{
    /// <summary>
    /// Interaktionslogik für ErgebnisZusammenfassung.xaml
    /// </summary>
    public partial class ErgebnisZusammenfassung : UserControl
    {
        public ErgebnisZusammenfassung()
        {
            InitializeComponent();
        }
    }
}
