/*
 * Prompts for an email address and subject for sending a named file, returning them through a task
 * the caller awaits via GetValue. Enter in either entry or the send button checks for a non-empty
 * address, saves it in global storage as the last-used address, then completes the task. The
 * cancel button completes it with Anuluj set. Back presses and background taps leave the popup
 * open, so only these handlers complete the task.
 */
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using TicketScanner.Models.DTO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TicketScanner.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WyslijNaEmailPopupPage : PopupPage
    {
        /// <summary>
        /// Completed once per popup by whichever of the send, subject-enter or cancel handlers
        /// fires first; a later tap before the popup closes changes nothing, and a new page is
        /// needed per prompt.
        /// </summary>
        TaskCompletionSource<WyslijPlikNaMaila> tcs = new TaskCompletionSource<WyslijPlikNaMaila>();

        public WyslijNaEmailPopupPage(string plik)
        {
            InitializeComponent();
            Label_Plik.Text = plik;
            // For a file "a.csv" the default subject is "Ticket scanner: a.csv", which the user
            // may edit.
            Entry_Temat.Text = "Ticket scanner: " + plik;
            // Prefills the address that the handlers below saved on the last successful send.
            Entry_Mail.Text = Storage.StorageGlobal.OstatnioUzytyAdresEmail;
        }

        public Task<WyslijPlikNaMaila> GetValue()
        {
            // Every call returns the same task, so once a result is set it resolves at once.
            return tcs.Task;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the popup stays open and the task
            // stays pending.
            return true;
        }
        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the area outside it is tapped.
            return false;
        }

        async void Entry_Mail_Completed(object sender, System.EventArgs e)
        {
            // An empty address shows an alert and leaves the task pending so the user can correct
            // it. An address made only of spaces still passes.
            if(string.IsNullOrEmpty(Entry_Mail.Text))
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Email", AppResources.MessageWprowadzAdresEmail, "Ok");
                return;
            }

            Storage.StorageGlobal.OstatnioUzytyAdresEmail = Entry_Mail.Text;

            tcs.TrySetResult(new WyslijPlikNaMaila { AdresEmail = Entry_Mail.Text, Temat = Entry_Temat.Text, Anuluj = false });
        }

        async void Entry_Temat_Completed(object sender, System.EventArgs e)
        {
            if (string.IsNullOrEmpty(Entry_Mail.Text))
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Email", AppResources.MessageWprowadzAdresEmail, "Ok");
                return;
            }

            Storage.StorageGlobal.OstatnioUzytyAdresEmail = Entry_Mail.Text;

            tcs.TrySetResult(new WyslijPlikNaMaila { AdresEmail = Entry_Mail.Text, Temat = Entry_Temat.Text, Anuluj = false });
        }

        async void Button_Clicked(object sender, System.EventArgs e)
        {
            if (string.IsNullOrEmpty(Entry_Mail.Text))
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Email", AppResources.MessageWprowadzAdresEmail, "Ok");
                return;
            }

            Storage.StorageGlobal.OstatnioUzytyAdresEmail = Entry_Mail.Text;

            tcs.TrySetResult(new WyslijPlikNaMaila { AdresEmail = Entry_Mail.Text, Temat = Entry_Temat.Text, Anuluj = false });
        }

        void Button2_Clicked(object sender, System.EventArgs e)
        {
            // Cancel skips the address check and does not save the address.
            tcs.TrySetResult(new WyslijPlikNaMaila { AdresEmail = Entry_Mail.Text, Temat = Entry_Temat.Text, Anuluj = true });
        }
    }
}
