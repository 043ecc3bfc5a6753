/*
 * Shows a choice of where to send a file and hands the chosen WyslijPlik to a caller that awaits
 * GetValue. Button taps play a click, then complete one shared TaskCompletionSource; back press
 * and background tap complete it with None. Only the first completion counts, because later
 * SetResult calls throw and the empty catch blocks swallow them.
 */
using Rg.Plugins.Popup.Pages;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using System;
using TicketScanner.Helpers;
using TicketScanner.Models.Enums;
using TicketScanner.Services.Platform;

namespace TicketScanner.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WyslijPlikPopupPage : PopupPage
    {
        /// <summary>
        /// One source per page instance; once set, the task stays completed, so a page yields only
        /// one choice.
        /// </summary>
        private TaskCompletionSource<WyslijPlik> tcs = new TaskCompletionSource<WyslijPlik>();
        /// <summary>
        /// Callers await this after showing the page; it resolves on the first choice made.
        /// </summary>
        public Task<WyslijPlik> GetValue() => tcs.Task;
        public WyslijPlikPopupPage()
        {
            InitializeComponent();
        }

        void Button_DoPliku_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                // Get can return null when no sound service is registered, and the click is then
                // skipped.
                var play = DependencyService.Get<ISoundsService>();
                play?.Click();
                // Throws if a result was already set, as on a double tap; the catch makes the
                // second tap do nothing.
                tcs.SetResult(WyslijPlik.DoPliku);
            }
            catch { }
        }

        void Button_Chmura_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                var play = DependencyService.Get<ISoundsService>();
                play?.Click();
                tcs?.SetResult(WyslijPlik.Udostepnij);
            }
            catch { }
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                // A back press counts as cancelling the choice.
                tcs?.SetResult(WyslijPlik.None);
            }
            catch { }
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            try
            {
                // A background tap also counts as cancelling.
                tcs?.SetResult(WyslijPlik.None);
            }
            catch { }
            return false;
        }

        void AnulujTapped(object sender, System.EventArgs e)
        {
            try
            {
                var play = DependencyService.Get<ISoundsService>();
                play?.Click();
                tcs?.SetResult(WyslijPlik.None);
            }
            catch { }
        }

        void Button_Email_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                var play = DependencyService.Get<ISoundsService>();
                play?.Click();
                tcs?.SetResult(WyslijPlik.Email);
            }
            catch { }
        }
    }
}
