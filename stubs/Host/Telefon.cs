// Stand-in for the phone: a headless Xamarin.Forms platform (main loop, timers, ticker, alerts,
// page lifecycle, crash reporter) and its text screen. No renderer exists here; this is the
// phone's screen and finger and nothing more.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Rg.Plugins.Popup.Services;
using TicketScanner;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace Host
{
    /// <summary>
    /// One numbered line of the screen: an element and what a tap on it does.
    /// </summary>
    public class Pozycja
    {
        public string Tekst;
        public Element Element;
        public Action<string> Akcja;
    }

    public static class Telefon
    {
        static readonly object zamek = new object();
        static readonly Queue<Action> kolejka = new Queue<Action>();
        static readonly List<(DateTime Kiedy, TimeSpan Odstep, Func<bool> Akcja)> timery = new List<(DateTime, TimeSpan, Func<bool>)>();
        static readonly object odbiorca = new object();
        static Thread watekPetli;
        static Page aktualna;
        static readonly Kontekst kontekst = new Kontekst();

        public static readonly Queue<AlertArguments> Alerty = new Queue<AlertArguments>();
        public static App App { get; private set; }

        #region Platforma

        class Kontekst : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Zakolejkuj(() => d(state));
        }

        class Uslugi : IPlatformServices
        {
            public bool IsInvokeRequired => Thread.CurrentThread != watekPetli;
            /// <summary>
            /// Theme is fixed at Light and the platform at Android, whatever the machine's
            /// settings; on a phone the theme follows the system setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;
            /// <summary>
            /// Work posted to the main thread, and timers, run only while Przetworz is looping, so
            /// nothing fires between console commands, unlike a phone's main loop, which runs all
            /// the time.
            /// </summary>
            public void BeginInvokeOnMainThread(Action action) => Zakolejkuj(action);
            public Ticker CreateTicker() => new Zegar();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => input.GetHashCode().ToString("x");
            /// <summary>
            /// Gives the hex of string.GetHashCode, not an MD5 digest as a phone's platform does,
            /// and on .NET Core that hash changes from one process to the next.
            /// </summary>
            public string GetMD5Hash(string input) => GetHash(input);
            /// <summary>
            /// Named font sizes are fixed numbers here, not taken from the device.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
                size switch { NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Medium => 16, NamedSize.Large => 20, _ => 14 };
            /// <summary>
            /// Every colour name gives Color.Default, where a platform resolves the name to a
            /// colour.
            /// </summary>
            public Color GetNamedColor(string name) => Color.Default;
            /// <summary>
            /// No download happens: every URI gives a null stream, where a platform fetches the
            /// URI.
            /// </summary>
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult<Stream>(null);
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            /// <summary>
            /// A link is only printed, not opened in a browser, and quitting the application does
            /// nothing.
            /// </summary>
            public void OpenUriAction(Uri uri) => Console.WriteLine($"[przeglądarka] {uri}");
            public void QuitApplication() { }
            /// <summary>
            /// Every view measures 100 by 20 whatever its content or constraints, unlike a
            /// renderer's real measurement.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                lock (zamek)
                    timery.Add((DateTime.UtcNow + interval, interval, callback));
            }
        }

        /// <summary>
        /// A screen with animations switched off: every animation ends at once.
        /// </summary>
        class Zegar : Ticker
        {
            public override bool SystemEnabled => false;
            protected override void EnableTimer() { }
            protected override void DisableTimer() { }
        }

        class Zasoby : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        public static void Zakolejkuj(Action akcja)
        {
            lock (zamek)
            {
                kolejka.Enqueue(akcja);
                Monitor.PulseAll(zamek);
            }
        }

        /// <summary>
        /// Runs the main loop until nothing has been queued for a while. Timers run when due.
        /// </summary>
        public static void Przetworz(int ciszaMs = 300)
        {
            var poprzedni = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(kontekst);
            try
            {
                Petla(ciszaMs);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(poprzedni);
            }
        }

        /// <summary>
        /// Does what the finger or a key does on the main loop, then lets the program run.
        /// </summary>
        public static void Wykonaj(Action akcja)
        {
            Zakolejkuj(akcja);
            Przetworz();
        }

        static void Petla(int ciszaMs)
        {
            var koniecCiszy = DateTime.UtcNow.AddMilliseconds(ciszaMs);
            var limit = DateTime.UtcNow.AddSeconds(30);
            while (true)
            {
                if (DateTime.UtcNow > limit)
                    throw new TimeoutException("Pętla główna nie ustaje");
                Action akcja = null;
                bool zKolejki = false;
                lock (zamek)
                {
                    if (kolejka.Count > 0)
                    {
                        akcja = kolejka.Dequeue();
                        zKolejki = true;
                    }
                    else
                    {
                        int i = timery.FindIndex(t => t.Kiedy <= DateTime.UtcNow);
                        if (i >= 0)
                        {
                            var timer = timery[i];
                            timery.RemoveAt(i);
                            akcja = () =>
                            {
                                if (timer.Akcja())
                                    lock (zamek)
                                        timery.Add((DateTime.UtcNow + timer.Odstep, timer.Odstep, timer.Akcja));
                            };
                        }
                        else if (DateTime.UtcNow >= koniecCiszy)
                            return;
                        else
                            Monitor.Wait(zamek, 10);
                    }
                }
                if (akcja == null)
                    continue;
                try
                {
                    akcja();
                }
                catch (Exception ex)
                {
                    // The phone's crash reporter hands an escaped exception to the app.
                    MessagingCenter.Send<object, string>(odbiorca, "HOCKEYAPP_ERROR", ex.ToString());
                }
                if (zKolejki)
                    koniecCiszy = DateTime.UtcNow.AddMilliseconds(ciszaMs);
            }
        }

        #endregion

        /// <summary>
        /// Switches the phone on and starts the program on this thread, with nothing left of an
        /// earlier start in this process.
        /// </summary>
        public static App Uruchom()
        {
            // The program started before is closed: its page leaves the screen.
            aktualna?.SendDisappearing();
            aktualna = null;
            watekPetli = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(kontekst);
            lock (zamek)
            {
                kolejka.Clear();
                timery.Clear();
            }
            Alerty.Clear();
            Device.PlatformServices = new Uslugi();
            Device.Info = new Info();
            DependencyService.Register<ISystemResourcesProvider, Zasoby>();
            SimpleIoc.Default.Reset();
            PopupNavigation.Instance.Clear();
            MessagingCenter.Unsubscribe<Page, AlertArguments>(odbiorca, Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(odbiorca, Page.AlertSignalName, (strona, alert) => Alerty.Enqueue(alert));

            App = new App();
            var nawigacja = (NavigationPage)App.MainPage;
            nawigacja.IsPlatformEnabled = true;
            nawigacja.Pushed += (s, e) => Pokaz(e.Page);
            // As on the phone, the page below appears while the leaving one is still on the stack.
            ((INavigationPageController)nawigacja).PopRequested += (s, e) => Pokaz(nawigacja.Navigation.NavigationStack.Reverse().Skip(1).First());
            Pokaz(nawigacja.CurrentPage);
            Przetworz();
            return App;
        }

        class Info : DeviceInfo
        {
            /// <summary>
            /// A fixed 1080 by 1920 screen at scale 3, whatever the machine running it.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        /// <summary>
        /// Nothing fires the page lifecycle headless: the page that leaves disappears, then the new
        /// one appears and is laid out on a phone-sized screen.
        /// </summary>
        static void Pokaz(Page strona)
        {
            aktualna?.SendDisappearing();
            aktualna = strona;
            strona.IsPlatformEnabled = true;
            strona.SendAppearing();
            strona.Layout(new Rectangle(0, 0, 360, 640));
        }

        public static Page Strona => (Page)PopupNavigation.Instance.PopupStack.LastOrDefault() ?? ((NavigationPage)App.MainPage).CurrentPage;

        #region Klawisze

        public static void Wstecz() => Wykonaj(() =>
        {
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.Instance.PopupStack.Last().SendBackButtonPressed();
            else
                App.MainPage.SendBackButtonPressed();
        });

        public static void Glosnosc() => Wykonaj(() => MessagingCenter.Send(odbiorca, "volumeKeyPressed"));

        /// <summary>
        /// Shows a code to the camera of the page on screen.
        /// </summary>
        public static void Skanuj(string kod)
        {
            var kamera = Elementy(Strona).OfType<ZXingScannerView>().FirstOrDefault();
            if (kamera == null)
                Console.WriteLine("(na ekranie nie ma kamery)");
            // The result carries no raw bytes or result points and is always reported as a QR
            // code, whatever the typed code stands for, unlike a real camera scan.
            Wykonaj(() => kamera?.RaiseScanResult(new Result(kod, null, null, BarcodeFormat.QR_CODE)));
        }

        public static void OdpowiedzNaAlert(bool tak)
        {
            var alert = Alerty.Dequeue();
            Wykonaj(() => alert.SetResult(tak));
        }

        #endregion

        #region Ekran

        static IEnumerable<Element> Elementy(Element element)
        {
            yield return element;
            foreach (var dziecko in ((IElementController)element).LogicalChildren)
                foreach (var e in Elementy(dziecko))
                    yield return e;
        }

        /// <summary>
        /// The screen as lines: labels as they stand, interactive elements with an action.
        /// </summary>
        public static List<Pozycja> Ekran()
        {
            var linie = new List<Pozycja>();
            Dodaj(Strona, linie);
            return linie;
        }

        static void Dodaj(Element element, List<Pozycja> linie)
        {
            if (element is VisualElement ve && !ve.IsVisible)
                return;
            if (element is View widok && widok.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                linie.Add(new Pozycja { Element = element, Tekst = "[dotknij] " + Podsumuj(widok), Akcja = _ => widok.GestureRecognizers.OfType<TapGestureRecognizer>().ToList().ForEach(t => t.SendTapped(widok)) });
            switch (element)
            {
                case Label l when !string.IsNullOrWhiteSpace(l.Text ?? l.FormattedText?.ToString()):
                    linie.Add(new Pozycja { Element = l, Tekst = l.Text ?? l.FormattedText.ToString() });
                    break;
                case Button b:
                    linie.Add(new Pozycja { Element = b, Tekst = $"[przycisk] {b.Text}", Akcja = _ => b.SendClicked() });
                    break;
                case Entry en:
                    linie.Add(new Pozycja { Element = en, Tekst = $"[pole] {en.Text}", Akcja = t => en.Text = t });
                    break;
                case Switch s:
                    linie.Add(new Pozycja { Element = s, Tekst = "[przełącznik] " + (s.IsToggled ? "wł." : "wył."), Akcja = _ => s.IsToggled = !s.IsToggled });
                    break;
                case CheckBox c:
                    linie.Add(new Pozycja { Element = c, Tekst = c.IsChecked ? "[x]" : "[ ]" });
                    break;
                case Picker p:
                    linie.Add(new Pozycja { Element = p, Tekst = $"[wybór] {p.SelectedItem} ({string.Join(", ", p.Items.Select((x, i) => $"{i}: {x}"))})", Akcja = t => p.SelectedIndex = int.Parse(t) });
                    break;
                case ZXingScannerView kamera:
                    linie.Add(new Pozycja { Element = kamera, Tekst = "[kamera] " + (kamera.IsAnalyzing ? "analizuje" : "czeka") });
                    break;
                case ListView lista:
                    int nr = 0;
                    foreach (var item in lista.ItemsSource ?? new object[0])
                    {
                        int indeks = nr++;
                        var komorka = lista.TemplatedItems[indeks];
                        linie.Add(new Pozycja { Element = komorka, Tekst = "[wiersz]", Akcja = _ => lista.NotifyRowTapped(indeks, komorka) });
                        if (komorka is ViewCell vc)
                            Dodaj(vc.View, linie);
                    }
                    return;
            }
            foreach (var dziecko in ((IElementController)element).LogicalChildren)
                Dodaj(dziecko, linie);
        }

        /// <summary>
        /// What a tappable view shows: its labels, or else the names of its pictures.
        /// </summary>
        static string Podsumuj(View widok)
        {
            var teksty = Elementy(widok).OfType<Label>().Select(l => l.Text).Where(t => !string.IsNullOrWhiteSpace(t)).ToList();
            if (teksty.Count == 0)
                teksty = Elementy(widok).OfType<Image>().Select(i => NazwaObrazu(i.Source)).ToList();
            return string.Join(" | ", teksty);
        }

        static string NazwaObrazu(ImageSource zrodlo)
        {
            // A resource image keeps its name in the closures that open its stream.
            object cel = (zrodlo as StreamImageSource)?.Stream;
            while (cel is Delegate d && d.Target != null)
            {
                var pola = d.Target.GetType().GetFields().Select(f => f.GetValue(d.Target)).ToList();
                if (pola.OfType<string>().FirstOrDefault() is string nazwa)
                    return nazwa.Replace("TicketScanner.Graphics.", "");
                cel = pola.OfType<Delegate>().FirstOrDefault();
            }
            return "obraz";
        }

        public static void Stuknij(Pozycja pozycja, string tekst = null) => Wykonaj(() => pozycja.Akcja(tekst));

        #endregion
    }
}
