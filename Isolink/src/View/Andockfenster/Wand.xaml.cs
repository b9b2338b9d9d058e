/*
 * Wall tool window; it only loads its XAML, which is empty.
 */
namespace Isolink.View.Andockfenster
{
    public partial class Wand
    {
        public Wand()
        {
            InitializeComponent();
        }
    }
}
