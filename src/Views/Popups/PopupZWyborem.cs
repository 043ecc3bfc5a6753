/*
 * Builds a popup of image tiles and completes an awaited task with the chosen tile's value string.
 * A tile tap, the close icon or the back button ends the task, and the close icon and back give
 * null. Subclasses pass their own title and (image resource, label, value) triples, and callers
 * compare the returned value strings.
 */
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using TicketScanner.Services.Platform;
using Xamarin.Forms;

namespace TicketScanner.Views.Popups
{
    /// <summary>
    /// Popup z kafelkami do wyboru: zwraca wartość wybranego kafelka lub null po zamknięciu.
    /// </summary>
    public class PopupZWyborem : PopupPage
    {
        /// <summary>
        /// TrySetResult keeps only the first choice; later taps change nothing.
        /// </summary>
        private readonly TaskCompletionSource<string> tcs = new TaskCompletionSource<string>();

        public Task<string> GetValue() => tcs.Task;

        public PopupZWyborem(string tytul, params (string Obraz, string Tekst, string Wartosc)[] opcje)
        {
            // The close icon and the title share one Grid cell, so the icon sits over the title's
            // top right corner.
            var zamknij = new Image { Source = ImageSource.FromResource("TicketScanner.Graphics.abc_ic_clear_search_api_holo_light.png"), WidthRequest = 21, HeightRequest = 21, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Start };
            zamknij.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => Wybierz(null)) });

            var kafelki = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Center, Spacing = 10 };
            foreach (var opcja in opcje)
            {
                var kafelek = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Children =
                    {
                        new Image { Source = ImageSource.FromResource(opcja.Obraz), WidthRequest = 80, HeightRequest = 80 },
                        new Label { Text = opcja.Tekst, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), TextColor = Color.Black, HorizontalTextAlignment = TextAlignment.Center }
                    }
                };
                // Each loop pass has its own opcja variable, so every tile returns its own value.
                kafelek.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => Wybierz(opcja.Wartosc)) });
                kafelki.Children.Add(kafelek);
            }

            Content = PopupZPolem.Ramka(new Grid { Children = { zamknij, new Label { Text = tytul, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Gray, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) } } }, kafelki);
        }

        void Wybierz(string wartosc)
        {
            // A tap plays the click sound when the sound service resolves; the back button closes
            // without it.
            DependencyService.Get<ISoundsService>()?.Click();
            tcs.TrySetResult(wartosc);
        }

        protected override bool OnBackButtonPressed()
        {
            tcs.TrySetResult(null);
            return true;
        }
    }

    public class SposobWprowadzaniaDanychPopupPage : PopupZWyborem
    {
        /// <summary>
        /// Callers get back "plik" or "recznie".
        /// </summary>
        public SposobWprowadzaniaDanychPopupPage() : base(AppResources.LabelNowyPlikJaki,
            ("TicketScanner.Graphics.document.png", AppResources.LabelZPliku, "plik"),
            ("TicketScanner.Graphics.nowy_plik.png", AppResources.LabelRecznie, "recznie")) { }
    }

    public class SposobWprowadzaniaKodowPopupPage : PopupZWyborem
    {
        /// <summary>
        /// Callers get back "skaner" or "recznie"; the "recznie" image is the same resource as in
        /// the popup above.
        /// </summary>
        public SposobWprowadzaniaKodowPopupPage() : base(AppResources.LabelWprowadzanieDanych,
            ("TicketScanner.Graphics.zxinglib_icon.png", AppResources.LabelSkaner, "skaner"),
            ("TicketScanner.Graphics.nowy_plik.png", AppResources.LabelRecznie, "recznie")) { }
    }
}
