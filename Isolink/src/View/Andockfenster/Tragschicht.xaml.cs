/*
 * Supporting-layer tool window; it only loads its empty XAML.
 */
namespace Isolink.View.Andockfenster
{
    public partial class Tragschicht
    {
        public Tragschicht()
        {
            InitializeComponent();
        }
    }
}
