/*
 * Help pane of the Hilfe tool window: shows the help page of a topic (the name of the active
 * window or backstage tab) from the Hilfe folder beside the executable, <topic>.html. A topic
 * without a page leaves the current page. The browser is hidden while the backstage covers it.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace Isolink.View.Andockfenster
{
    public partial class Hilfe : UserControl
    {
        public Hilfe()
        {
            InitializeComponent();
        }

        public void GeheZu(string thema)
        {
            string datei = Path.Combine(System.Windows.Forms.Application.StartupPath, "Hilfe", thema + ".html");
            if (File.Exists(datei))
            {
                Browser.Navigate(new Uri(datei));
            }
        }

        public void VersteckeBrowser()
        {
            Browser.Visibility = Visibility.Hidden;
        }

        public void ZeigeBrowser()
        {
            Browser.Visibility = Visibility.Visible;
        }
    }
}
