/*
 * Turns four view commands into plain events. Each RelayKommando wraps a handler that ignores its
 * command parameter and calls the matching Sende method. That method raises the matching event
 * with EventArgs.Empty. Whoever subscribes to these events decides what to open, so the view model
 * holds no reference to any window.
 */
using Sollavex.Gemeinsam.Allgemein;
using Isolink.Models;
using Isolink.Properties;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Isolink.ViewModels
{
    public class HauptViewModel : INotifyPropertyChanged
    {
        private readonly Model _model;
        private bool _canExecute;

        public HauptViewModel(Model model)
        {
            _canExecute = true;
            _model = model;

            // The commands are created once here and exposed through getters with private setters,
            // so bindings see the same instances for the object's whole lifetime.
            NeueÖffnungKommando = new RelayKommando(ÖffneÖffnungenFenster);
            NeueVerstärkungKommando = new RelayKommando(ÖffneVerstärkungFenster);
            NeueAnkerverteilungKommando = new RelayKommando(ÖffneAnkerFenster);
            NeueVorsatzschichtKommando = new RelayKommando(ÖffneVorsatzschichtFenster);
        }
        /// <summary>
        /// Öffnet das Vorsatzschichtfenster
        /// </summary>
        private void ÖffneVorsatzschichtFenster(object obj)
        {
            SendeÖffneVorsatzschichtFensterGeklickt();
        }

        public event EventHandler ÖffneÖffnungenFensterGeklickt;
        public event EventHandler ÖffneVerstärkungenFensterGeklickt;
        public event EventHandler ÖffneAnkerFensterGeklickt;
        public event EventHandler ÖffneVorsatzschichtFensterGeklickt;


        public ICommand NeueÖffnungKommando { get; private set; }
        public ICommand NeueVerstärkungKommando { get; private set; }
        public ICommand NeueAnkerverteilungKommando { get; private set; }
        public ICommand NeueVorsatzschichtKommando { get; private set; }


        /// <summary>
        /// Starts as true from the constructor; the setter leaves the field untouched when the same
        /// value is assigned.
        /// </summary>
        public bool CanExecute
        {
            get { return _canExecute; }
            set
            {
                if (_canExecute == value)
                    return;
                _canExecute = value;
            }
        }

        public void ÖffneÖffnungenFenster(object obj)
        {
            SendeÖffneÖffnungenFensterGeklickt();
        }

        public void ÖffneVerstärkungFenster(object obj)
        {
            SendeÖffneVerstärkungenFensterGeklickt();
        }

        public void ÖffneAnkerFenster(object obj)
        {
            SendeÖffneAnkerFensterGeklickt();
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Uses CallerMemberName, so a call from inside a property setter fills in that property's
        /// name automatically.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
        #region sende

        /// <summary>
        /// The Sende methods can also be called directly, bypassing the commands; with no
        /// subscriber the null-conditional call simply does nothing.
        /// </summary>
        public void SendeÖffneÖffnungenFensterGeklickt()
        {
            ÖffneÖffnungenFensterGeklickt?.Invoke(this, EventArgs.Empty);
        }
        public void SendeÖffneVerstärkungenFensterGeklickt()
        {
            ÖffneVerstärkungenFensterGeklickt?.Invoke(this, EventArgs.Empty);
        }
        public void SendeÖffneAnkerFensterGeklickt()
        {
            ÖffneAnkerFensterGeklickt?.Invoke(this, EventArgs.Empty);
        }
        public void SendeÖffneVorsatzschichtFensterGeklickt()
        {
            ÖffneVorsatzschichtFensterGeklickt?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
