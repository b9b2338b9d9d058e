/*
 * Backs the program options: the language list comes straight from the model, the autosave flag is
 * forwarded to it, and three events tell subscribers about a language change or a requested reset.
 * The reset methods do no work here; whoever handles WerkeinstellungenZurücksetzenButtonClick or
 * BenutzerProfilZurücksetzenButtonClick carries out the reset.
 */
using System;
using System.Collections.Generic;
using Sollavex.Gemeinsam.WPF.Sprache;
using Isolink.Models;

namespace Isolink.ViewModels
{
    public class ProgrammOptionenViewModel
    {
        public event EventHandler SpracheGeändert;

        private readonly Model _model;

        private bool _automatischesSpeichern;

        public event EventHandler WerkeinstellungenZurücksetzenButtonClick;
        public event EventHandler BenutzerProfilZurücksetzenButtonClick;

        /// <summary>
        /// Read from the model on every access, so the view sees the model's current list.
        /// </summary>
        public List<KulturInfo> LaenderSprachenListe { get => _model.LaenderSprachenModel.KulturenListe; }

        public ProgrammOptionenViewModel(Model model)
        {
            _model = model;
        }

        #region Methoden

        /// <summary>
        /// The model switches language first, then SpracheGeändert fires, so handlers already see
        /// the new language.
        /// </summary>
        public void SprachEigenschaftGeändert()
        {
            _model.ChangeLanguage();
            SendeSpracheGeändertEvent();
        }

        public void WerkeinstellungenZurücksetzenButtonClicked()
        {
            SendeWerkeinstellungenZurücksetzenButtonClickEvent();
        }

        public void BenutzerProfilZurücksetzenButtonClicked()
        {
            SendeBenutzerProfilZurücksetzenButtonClickEvent();
        }

        #endregion

        #region Events

        private void SendeSpracheGeändertEvent()
        {
            SpracheGeändert?.Invoke(this, EventArgs.Empty);
        }

        private void SendeWerkeinstellungenZurücksetzenButtonClickEvent()
        {
            WerkeinstellungenZurücksetzenButtonClick?.Invoke(this, EventArgs.Empty);
        }

        private void SendeBenutzerProfilZurücksetzenButtonClickEvent()
        {
            BenutzerProfilZurücksetzenButtonClick?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        public bool AutomatischesSpeichern
        {
            get
            {
                return _automatischesSpeichern;
            }
            // Keeps the flag locally for the getter and forwards it to the model on every set,
            // even when the value is unchanged.
            set
            {
                _automatischesSpeichern = value;
                _model.SetzeAutomatischesSpeichern(value);
            }
        }
    }
}
