/*
 * Builds single-field text popups whose result arrives through an awaited task. The constructor
 * puts a title, an entry and confirm and cancel buttons inside a shared centred frame. Confirming
 * checks the text and passes it to Zwroc; cancelling or pressing back completes the task with
 * null. Subclasses can add buttons through Przyciski and override Zwroc and Anuluj to return a
 * different result.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace TicketScanner.Views.Popups
{
    /// <summary>
    /// Popup z jednym polem tekstowym: zwraca wpisany tekst lub null po anulowaniu. Puste pole - komunikat, popup zostaje.
    /// </summary>
    public class PopupZPolem : PopupPage
    {
        /// <summary>
        /// TrySetResult is used throughout, so only the first outcome counts and later taps do
        /// nothing.
        /// </summary>
        private readonly TaskCompletionSource<string> tcs = new TaskCompletionSource<string>();
        protected readonly Entry Entry_Pole;
        protected readonly StackLayout Przyciski;

        public Task<string> GetValue() => tcs.Task;

        public PopupZPolem(string tytul, string tekst, Keyboard klawiatura = null)
        {
            Entry_Pole = new Entry { Text = tekst, Keyboard = klawiatura ?? Keyboard.Default, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Entry)), HorizontalOptions = LayoutOptions.FillAndExpand };
            // The keyboard's Enter key acts like the confirm button.
            Entry_Pole.Completed += (s, e) => Zatwierdz(false);
            // Confirm sits at index 0 and cancel at index 1;
            // ReczneWprowadzanieKodowKreskowychPopupPage relies on this order.
            Przyciski = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 5, 0, 0),
                Children = { Przycisk(AppResources.ButtonZatwierdz, () => Zatwierdz(false)), Przycisk(AppResources.ButtonAnuluj, Anuluj) }
            };
            Content = Ramka(new Label { Text = tytul, LineBreakMode = LineBreakMode.WordWrap, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Gray, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) }, Entry_Pole, Przyciski);
        }

        /// <summary>
        /// Ramka popupu na środku ekranu
        /// </summary>
        internal static Frame Ramka(params View[] zawartosc)
        {
            var stos = new StackLayout { Padding = 5 };
            foreach (var widok in zawartosc)
                stos.Children.Add(widok);
            // Fixed width of 300, centred both ways; PopupZWyborem reuses this frame.
            return new Frame { WidthRequest = 300, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, Content = stos };
        }

        protected static Button Przycisk(string tekst, Action akcja)
        {
            var przycisk = new Button { Text = tekst, HorizontalOptions = LayoutOptions.FillAndExpand, TextColor = Color.White, BackgroundColor = Color.FromHex("#2B7FAB") };
            przycisk.Clicked += (s, e) => akcja();
            return przycisk;
        }

        protected async void Zatwierdz(bool nastepny)
        {
            // Only null or empty text is refused: the alert shows, the task stays pending and the
            // popup remains. Text made only of spaces passes and is returned trimmed to an empty
            // string.
            if (string.IsNullOrEmpty(Entry_Pole.Text))
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.MessageUwaga, AppResources.MessageBrakDanych, "OK");
                return;
            }
            Zwroc(Entry_Pole.Text.Trim(), nastepny);
        }

        /// <summary>
        /// The base ignores nastepny; only overrides use it.
        /// </summary>
        protected virtual void Zwroc(string tekst, bool nastepny) => tcs.TrySetResult(tekst);

        protected virtual void Anuluj() => tcs.TrySetResult(null);

        /// <summary>
        /// Sets the null result, then returns true to consume the back press.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Anuluj();
            return true;
        }
    }

    public class NazwaPlikuPopupPage : PopupZPolem
    {
        public NazwaPlikuPopupPage(string nazwa) : base(AppResources.LabelWprowadzNazwePliku, nazwa) { }
    }

    public class KodKreskowyPopupPage : PopupZPolem
    {
        public KodKreskowyPopupPage(string kod) : base(AppResources.LabelKodKreskowy, kod) { }
    }

    public class KluczLicencjiPopupPage : PopupZPolem
    {
        public KluczLicencjiPopupPage() : base(AppResources.LabelWprowadzKluczLicencji, string.Empty, Keyboard.Numeric) { }
    }
}
