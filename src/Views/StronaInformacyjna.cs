/*
 * Builds an information page in code: a tappable header that navigates back, a banner image, one
 * wrapping label per text, and optional buttons for a web address and a help e-mail. The three
 * subclasses only choose the title, the image resource, which buttons show and the texts. The help
 * button gathers device and app version details and passes them to IShareFileService as the mail
 * body.
 */
using System;
using GalaSoft.MvvmLight.Ioc;
using TicketScanner.Services.Navigation;
using TicketScanner.Services.Platform;
using Xamarin.Forms;

namespace TicketScanner.Views
{
    /// <summary>
    /// Strona z nagłówkiem (powrót), grafiką i tekstami, jak MagazynowyDlaWindowsPage; opcjonalnie adres www i "napisz do nas".
    /// </summary>
    public class StronaInformacyjna : ContentPage
    {
        public StronaInformacyjna(string tytul, string obraz, bool adresWww, bool napiszDoNas, params string[] teksty)
        {
            // The system bar is hidden because the header below provides the title and the back
            // action.
            NavigationPage.SetHasNavigationBar(this, false);

            var naglowek = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.FromHex("#DDDDDD"),
                HeightRequest = 50,
                Children =
                {
                    new Image { Source = ImageSource.FromResource("TicketScanner.Graphics.abc_ic_ab_back_holo_light.png"), VerticalOptions = LayoutOptions.Center },
                    new Image { Source = ImageSource.FromResource("TicketScanner.Graphics.ic_launcher.png"), HeightRequest = 40, VerticalOptions = LayoutOptions.Center },
                    new Label { Text = tytul, TextColor = Color.Black, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), VerticalOptions = LayoutOptions.Center }
                }
            };
            // The whole header, not just the arrow image, responds to a tap.
            naglowek.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SimpleIoc.Default.GetInstance<INavigationService>()?.GoBack()) });

            var tresc = new StackLayout { Padding = 10 };
            // Labels appear in the order of the teksty arguments.
            foreach (var tekst in teksty)
                tresc.Children.Add(new Label { Text = tekst, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), TextColor = Color.Black, LineBreakMode = LineBreakMode.WordWrap });
            if (adresWww)
                tresc.Children.Add(Przycisk(AppResources.AdresSelvario, () => Device.OpenUri(new Uri("http://" + AppResources.AdresSelvario))));
            if (napiszDoNas)
                tresc.Children.Add(Przycisk(AppResources.ButtonNapiszDoNas, NapiszDoNas));

            // A ScrollView wraps everything so long texts can scroll; the BoxView of height 1
            // draws the line under the header.
            Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Spacing = 0,
                    Children =
                    {
                        naglowek,
                        new BoxView { BackgroundColor = Color.FromHex("#CDCDCD"), HeightRequest = 1 },
                        new Image { Source = ImageSource.FromResource(obraz), Aspect = Aspect.AspectFit, HeightRequest = 79, BackgroundColor = Color.White },
                        tresc
                    }
                }
            };
        }

        /// <summary>
        /// Same colours as the popup buttons, but centred with a vertical margin instead of filling
        /// the width.
        /// </summary>
        static Button Przycisk(string tekst, Action akcja)
        {
            var przycisk = new Button { Text = tekst, TextColor = Color.White, HorizontalOptions = LayoutOptions.Center, Margin = new Thickness(0, 10), BackgroundColor = Color.FromHex("#2B7FAB") };
            przycisk.Clicked += (s, e) => akcja();
            return przycisk;
        }

        /// <summary>
        /// Mail do pomocy z informacjami o urządzeniu i wersji programu
        /// </summary>
        static void NapiszDoNas()
        {
            // When device info is unsupported, the mail body stays empty; otherwise three
            // CRLF-separated lines give the model, the system version and the app version.
            string infoDevice = string.Empty;
            if (Plugin.DeviceInfo.CrossDeviceInfo.IsSupported)
                infoDevice = "model: " + Plugin.DeviceInfo.CrossDeviceInfo.Current.Model + "\r\n" + "wersja systemu: " + Plugin.DeviceInfo.CrossDeviceInfo.Current.Version + "\r\n" + "wersja aplikacji: " + DependencyService.Get<IApplicationService>()?.Version;
            DependencyService.Get<IShareFileService>().SendEmailPomoc(infoDevice);
        }
    }

    public class PomocPage : StronaInformacyjna
    {
        /// <summary>
        /// The help page shows no web button but does offer the e-mail button.
        /// </summary>
        public PomocPage() : base(AppResources.LabelPomoc, "TicketScanner.Graphics.selvario_ts.png", false, true,
            AppResources.LabelJesliMaszJakisProblem, AppResources.LabelDziekujemyZaTwojaPomoc, AppResources.LabelPolitykaPrywatnosci) { }
    }

    public class SelvarioWarehouseReklamaPage : StronaInformacyjna
    {
        /// <summary>
        /// Both remaining pages show the web and e-mail buttons.
        /// </summary>
        public SelvarioWarehouseReklamaPage() : base(AppResources.LabebSelvarioWarehouse, "TicketScanner.Graphics.lomagwarehouse.png", true, true,
            AppResources.LabelSelvarioWarehouseReklamaTekst1, AppResources.LabelJezeliMaszUwagi) { }
    }

    public class SelvarioScannerReklamaPage : StronaInformacyjna
    {
        public SelvarioScannerReklamaPage() : base(AppResources.LabelSelvarioScanner, "TicketScanner.Graphics.SelvarioScanner.png", true, true,
            AppResources.LabelSelvarioScannerReklamaTekst1, AppResources.LabelSelvarioScannerReklamaTekst2, AppResources.LabelJezeliMaszUwagi) { }
    }
}
