/*
 * Holds the application-wide choice of whether weld sizes are shown and forwards every change to
 * ApplikationsModel.
 */
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Isolink.Models;
using Isolink.Properties;

namespace Isolink.ViewModels
{
    public class ApplikationViewModel
    {
        private readonly ApplikationsModel _appModel;

        // Ob die Schweißnahtgrößen im Dokument angezeigt werden sollen.
        private bool _zeigeSchweißnaht;
        public bool ZeigeSchweißnaht
        {
            get => _zeigeSchweißnaht;
            set
            {
                _zeigeSchweißnaht = value;
                _appModel.SetzeZeigeSchweißnaht(value);
            }
        }

        public ApplikationViewModel(ApplikationsModel appModel)
        {
            _appModel = appModel;

            // Taking the stored value through the property also calls SetzeZeigeSchweißnaht with
            // that same value.
            ZeigeSchweißnaht = _appModel.ZeigeSchweißnaht;
        }
    }
}
