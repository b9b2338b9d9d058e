/*
 * Shows a splash window whose progress bar starts animating when the window becomes visible, and
 * which closes when that animation completes or the close label is clicked. The duration given to
 * the constructor is kept only if a project exists in the settings at that moment. Every close
 * path goes through Schliesse, which may be called from any thread.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Isolink.Projekt;

namespace Isolink.View.Steuerelemente
{
    /// <summary>
    /// Interaction logic for Begrüßungsbildschirm.xaml
    /// </summary>
    internal partial class Begrüßungsbildschirm : Window
    {
        /// <summary>
        /// Animation length in milliseconds; it stays 0 when no project existed at construction.
        /// </summary>
        private readonly double _fortschrittsanzeigeDauer;


        public Begrüßungsbildschirm(double fortschrittsanzeigeDauer)
        {
            InitializeComponent();
            if (Einstellungen.Projekt != null)
            {
                _fortschrittsanzeigeDauer = fortschrittsanzeigeDauer;
            }

            SetzeGröße();
        }

        private void SetzeGröße()
        {
        }

        private void StarteFortschrittanzeigeAnimation(double fortschrittsanzeigeDauer)
        {
            var progAnim = new DoubleAnimation
            {
                To = fortschrittsanzeigeDauer,
                Duration = new Duration(TimeSpan.FromMilliseconds(fortschrittsanzeigeDauer))
            };
            FortschrittsAnzeige.Minimum = 0;
            // The value animates up to the full duration but the maximum is only 40 percent of it,
            // so the bar is full early and stays full; with 5000 the bar fills at 2000 ms and the
            // window closes at 5000 ms.
            FortschrittsAnzeige.Maximum = fortschrittsanzeigeDauer * 0.4;
            progAnim.Completed += Animation_Completed;
            FortschrittsAnzeige.BeginAnimation(RangeBase.ValueProperty, progAnim);
        }

        public void Schliesse()
        {
            // BeginInvoke runs the check and Close on the window's own thread, after the window has
            // loaded, and the visibility check turns repeated calls after closing into no-ops.
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                if (IsVisible && IsLoaded)
                {
                    Close();
                }
            }));
        }

        private void Begrüßungsbildschirm_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
            {
                StarteFortschrittanzeigeAnimation(_fortschrittsanzeigeDauer);
            }
        }

        private void Animation_Completed(object sender, EventArgs e)
        {
            Schliesse();
        }

        private void LabelSchliessen_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Schliesse();
        }
    }
}
