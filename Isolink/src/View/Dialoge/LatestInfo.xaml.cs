/*
 * Window with the "what's new" page shown at start-up. The page is an HTML resource of the
 * program, given as a pack URI; UrlExists tells whether such a resource exists.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;

namespace Isolink.View.Dialoge
{
    public partial class LatestInfo : Window
    {
        public LatestInfo(string packUri)
        {
            InitializeComponent();
            Browser.NavigateToStream(Application.GetResourceStream(new Uri(packUri)).Stream);
        }

        /// <summary>
        /// A missing resource or assembly throws an IOException, which means "does not exist".
        /// </summary>
        public static bool UrlExists(string packUri)
        {
            try
            {
                return Application.GetResourceStream(new Uri(packUri)) != null;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// End of the info page, shown or not; nothing is kept about it.
        /// </summary>
        public static void OnWindowClosing()
        {
            Sollavex.Gemeinsam.Logbuch.Fehler.Info("LatestInfo geschlossen", false, true);
        }

        private void LatestInfo_OnClosing(object sender, CancelEventArgs e)
        {
            OnWindowClosing();
        }
    }
}
