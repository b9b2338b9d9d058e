/*
 * Binds the new-position button to a command object that holds the PositionViewModel it was built
 * with. It reports itself as always executable, so a bound button stays enabled.
 */
using System;
using System.Windows.Input;
using Isolink.ViewModels;

#region DefaultDatei

/// <summary>
/// Der Namensraum der Datei <code>ICommands.cs</code> für die Anwendung <i>Isolink</i>
/// </summary>
namespace Isolink.Projekt
{
    /// <summary>
    /// Die Funktions-Bindung für den Button : neue Position.
    /// </summary>
    public class NeuePositionKommando : ICommand
    {
        #region Felder
        /// <summary>
        /// Set once in the constructor from the caller's view model; no other member of this class
        /// assigns it.
        /// </summary>
        PositionViewModel _viewModel;
        #endregion

        #region Konstruktor
        /// <summary>
        /// Neue Funktions-Bindung erzeugen
        /// </summary>
        /// <param name="viewModel">Das PositionViewModel</param>
        public NeuePositionKommando(PositionViewModel viewModel)
        {
            _viewModel = viewModel;
        }
        #endregion

        #region ICommand-Implementierung

        #region CanExecute
        /// <summary>
        /// Diese Methode ist immer <b>true</b>. Somit ist der Befehl
        /// immer ausführbar (der Null-Befehl ist ein Teil der Realisierung des Entwurfsmusters 
        /// Null-Objekt).
        /// </summary>
        /// <param name="parameter">Ignoriert</param>
        public bool CanExecute(Object parameter)
        {
            // immer ausführbar
            return true;
        }
        #endregion

        #region Execute
        /// <summary>
        /// Der Parameter wird nicht verwendet.
        /// </summary>
        /// <param name="parameter">Ignoriert</param>
        public void Execute(Object parameter)
        {
        }
        #endregion

        public event EventHandler CanExecuteChanged;
        #endregion
    }
}
#endregion
