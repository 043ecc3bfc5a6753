/*
 * Resolves the platform sound service once at construction for subclasses to use, and exposes a
 * progress bar's visibility and text. Each setter raises PropertyChanged so that bound views
 * update.
 */
using GalaSoft.MvvmLight;
using System;
using TicketScanner.Services.Platform;
using Xamarin.Forms;

namespace TicketScanner.ViewModels
{
    public class BaseViewModel : ViewModelBase
    {
        protected readonly ISoundsService _sounds;
        #region progressbar
        bool progressBarIsVisible;
        string progressBarText;

        public bool ProgressBarIsVisible
        {
            get { return progressBarIsVisible; }
            set { progressBarIsVisible = value; RaisePropertyChanged(nameof(ProgressBarIsVisible)); }
        }

        public string ProgressBarText
        {
            get { return progressBarText; }
            set
            {
                // The text is stored lower-cased, and a null value stays null because of the ?.
                // operator.
                progressBarText = (value)?.ToLower();
                RaisePropertyChanged(nameof(ProgressBarText));
            }
        }

        #endregion

        public BaseViewModel()
        {
            _sounds = DependencyService.Get<ISoundsService>();
        }
    }
}
