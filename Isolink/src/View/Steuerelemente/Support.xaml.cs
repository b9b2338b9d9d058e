/*
 * Reads the support and CC e-mail addresses from the application settings, hands both to
 * Fehler.Info as one text and passes them to the embedded support control when the view is
 * created.
 */
using System.Windows.Controls;
using Sollavex.Gemeinsam.Logbuch;
using Isolink.Properties;

namespace Isolink.View.Steuerelemente
{
    /// <summary>
    /// Interaktionslogik für Support.xaml
    /// </summary>
    public partial class Support : UserControl
    {
        public Support()
        {
            InitializeComponent();
            var lEmail = Settings.Default.SupportEmailAdresse;
            var lCCEmail = Settings.Default.SupportCCEmailAdresse;
            Fehler.Info("Email: " + lEmail + ", CCEmail: " + lCCEmail, false, true);
            SupportControl1.Email = lEmail;
            SupportControl1.CC = lCCEmail;
        }
    }
}
