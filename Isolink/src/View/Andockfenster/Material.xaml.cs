/*
 * Material tool window; it only loads its XAML, which is empty.
 */
namespace Isolink.View.Andockfenster
{
    public partial class Material
    {
        public Material()
        {
            InitializeComponent();
        }
    }
}
