/*
 * Runs the barcode scanning screen built on ZXing, in one of two modes chosen by the transfer
 * object found when the page appears. In add mode (DodawaniaKodowPrzezSkanerTransfer) each
 * accepted code is appended to a file. In check mode (SkanowanieZawrtosciPlikuTransfer) each code
 * is checked against the file, and the viewfinder shows the outcome. The Analizuj flag gates
 * ZeskanowanoKodCommand, which reads the shared Result property: manual triggers (volume key,
 * button, typed entry) set the flag, each handled result clears it, and auto-scan sets it again. A
 * display counter in wyswietlenie ties a marker-hiding timer to one appearance of the page. On
 * disappearing, the page unsubscribes, stops that timer, unlocks orientation and leaves a transfer
 * object for the previous page.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Vibrate;
using TicketScanner.Models;
using TicketScanner.Models.Abstract;
using TicketScanner.Models.DTO;
using TicketScanner.Services.Database;
using TicketScanner.Services.Navigation;
using TicketScanner.Services.Popup;
using TicketScanner.Storage;
using Xamarin.Essentials;
using Xamarin.Forms;
using ZXing;
using ZXing.Mobile;
using DeviceOrientation = Plugin.DeviceOrientation;

namespace TicketScanner.ViewModels
{
    public class SkanerViewModel : BaseViewModel
    {
        #region Atrybuty

        private double ikonkaPozycjaX;
        private ImageSource ikonka;

        private bool latarkaWlaczona;
        private bool autoSkanowanie;
        private bool skanuj;
        /// <summary>
        /// When false, ZeskanowanoKodCommand returns at once, so scan results are dropped.
        /// </summary>
        private bool analizuj;

        private MobileBarcodeScanningOptions opcjeSkannera;
        private Models.Enums.Orientacja aktualnaOrientacja;

        private double lineWidth;
        private double lineX;
        private double lineY;
        private GridLength wizjerGora;
        private GridLength wizjerSrodek;
        private GridLength wizjerDol;

        /// <summary>
        /// True only when the page was opened with DodawaniaKodowPrzezSkanerTransfer; it selects
        /// add mode and decides which transfer object is left on leaving.
        /// </summary>
        private bool dodawanieKodowDoPliku;

        /// <summary>
        /// Re-entrancy guard, so RaczkaCommand opens at most one manual-entry popup at a time.
        /// </summary>
        private bool wprowadzamRecznie;

        /// <summary>
        /// Counts appearances and disappearances; each started timer keeps running only while this
        /// still equals the value it captured.
        /// </summary>
        private int wyswietlenie;

        #endregion Atrybuty

        #region Właściwości

        /// <summary>
        /// Zmienna pozycji ikonki
        /// </summary>
        public double IkonkaPozycjaX
        {
            get
            {
                return ikonkaPozycjaX;
            }
            set
            {
                ikonkaPozycjaX = value;
                RaisePropertyChanged(nameof(IkonkaPozycjaX));
            }
        }

        /// <summary>
        /// Zmienna ikonki
        /// </summary>
        public ImageSource Ikonka
        {
            get
            {
                return ikonka;
            }
            set
            {
                ikonka = value;
                RaisePropertyChanged(nameof(Ikonka));
            }
        }

        private Color wizjerColor = Color.Black;
        /// <summary>
        /// Kolor wizjera 
        /// </summary>
        public Color WizjerColor
        {
            get
            {
                return wizjerColor;
            }
            set
            {
                wizjerColor = value;
                RaisePropertyChanged(nameof(WizjerColor));
            }
        }

        private string wiadomosc = "";
        /// <summary>
        /// Tekst wiadomości
        /// </summary>
        public string Wiadomosc
        {
            get
            {
                return wiadomosc;
            }
            set
            {
                wiadomosc = value;
                RaisePropertyChanged(nameof(Wiadomosc));
            }
        }

        private string iloscKodow = "";
        /// <summary>
        /// Tekst ilości kodów
        /// </summary>
        public string IloscKodow
        {
            get
            {
                return iloscKodow;
            }
            set
            {
                iloscKodow = value;
                RaisePropertyChanged(nameof(IloscKodow));
            }
        }

        /// <summary>
        /// Zmienna włączenia latarki
        /// </summary>
        public bool LatarkaWlaczona
        {
            get
            {
                return latarkaWlaczona;
            }
            set
            {
                latarkaWlaczona = value;
                RaisePropertyChanged(nameof(LatarkaWlaczona));
            }
        }

        /// <summary>
        /// Zmienna włączenia skanowania automatycznego
        /// </summary>
        public bool AutoSkanowanie
        {
            get
            {
                return autoSkanowanie;
            }
            set
            {
                autoSkanowanie = value;
                RaisePropertyChanged(nameof(AutoSkanowanie));
            }
        }

        /// <summary>
        /// Zmienna włączenia skanowania
        /// </summary>
        public bool Skanuj
        {
            get
            {
                return skanuj;
            }
            set
            {
                skanuj = value;
                RaisePropertyChanged(nameof(Skanuj));
            }
        }

        /// <summary>
        /// Zmienna włączenia analizowania
        /// </summary>
        public bool Analizuj
        {
            get
            {
                return analizuj;
            }
            set
            {
                analizuj = value;
                RaisePropertyChanged(nameof(Analizuj));
            }
        }

        /// <summary>
        /// Property z rezultatem z analizy
        /// </summary>
        public Result Result { get; set; }

        private string zeskanowanyKod = "";
        public string ZeskanowanyKod
        {
            get
            {
                return zeskanowanyKod;
            }
            set
            {
                zeskanowanyKod = value;
                RaisePropertyChanged(nameof(ZeskanowanyKod));
            }
        }

        /// <summary>
        /// Stays Guid.Empty until a transfer sets it, and keeps the last file's id on later
        /// appearances that bring no transfer object.
        /// </summary>
        private Guid idAktualnegoPliku = Guid.Empty;
        /// <summary>
        /// Zmienna opcji skanowania
        /// </summary>
        public MobileBarcodeScanningOptions OpcjeSkannera
        {
            get
            {
                return opcjeSkannera;
            }
            set
            {
                opcjeSkannera = value;
                RaisePropertyChanged(nameof(OpcjeSkannera));
            }
        }

        /// <summary>
        /// Aktualna orientacja
        /// </summary>
        public Models.Enums.Orientacja AktualnaOrientacja
        {
            get
            {
                return aktualnaOrientacja;
            }
            set
            {
                aktualnaOrientacja = value;
                RaisePropertyChanged(nameof(AktualnaOrientacja));
            }
        }

        /// <summary>
        /// Zmienna szerokosci linii oznaczajacej rozpoznany kod
        /// </summary>
        public double LineWidth
        {
            get
            {
                return lineWidth;
            }
            set
            {
                lineWidth = value;
                RaisePropertyChanged(nameof(LineWidth));
            }
        }

        /// <summary>
        /// Zmienna wspolrzednej X poczatku linii oznajmujacej rozpoznany kod
        /// </summary>
        public double LineX
        {
            get
            {
                return lineX;
            }
            set
            {
                lineX = value;
                RaisePropertyChanged(nameof(LineX));
            }
        }

        /// <summary>
        /// Zmienna wspolrzednej Y poczatku linii oznajmujacej rozpoznany kod
        /// </summary>
        public double LineY
        {
            get
            {
                return lineY;
            }
            set
            {
                lineY = value;
                RaisePropertyChanged(nameof(LineY));
            }
        }

        /// <summary>
        /// Zmienna wielkosci góry wizjera
        /// </summary>
        public GridLength WizjerGora
        {
            get
            {
                return wizjerGora;
            }
            set
            {
                wizjerGora = value;
                RaisePropertyChanged(nameof(WizjerGora));
            }
        }

        /// <summary>
        /// Zmienna wielkosci srodka wizjera
        /// </summary>
        public GridLength WizjerSrodek
        {
            get
            {
                return wizjerSrodek;
            }
            set
            {
                wizjerSrodek = value;
                RaisePropertyChanged(nameof(WizjerSrodek));
            }
        }

        /// <summary>
        /// Zmienna wielkosci dolu wizjera
        /// </summary>
        public GridLength WizjerDol
        {
            get
            {
                return wizjerDol;
            }
            set
            {
                wizjerDol = value;
                RaisePropertyChanged(nameof(WizjerDol));
            }
        }

        /// <summary>
        /// Zmienna RozmiarWysokosci nałożenia na ekranie
        /// </summary>
        public double OverlayHeight { get; set; }

        /// <summary>
        /// Zmienna RozmiarSzerokosci nałożenia na ekranie
        /// </summary>
        public double OverlayWidth { get; set; }

        /// <summary>
        /// Ostatnio zeskanowany kod, zastosowanie podczas blkokady duplikatów
        /// </summary>
        private string ostatnioZeskanowanyKod;

        /// <summary>
        /// Ustawienia aplikacji
        /// </summary>
        private Settings settings { get; set; }

        #endregion Właściwości

        #region Konfiguracja

        private readonly IDatabaseService _database;
        private readonly INavigationService _navigation;
        private readonly IPopupProviderService _popupProvider;

        //rozdzielczosc kamery
        private CameraResolution cameraResolution;

        public SkanerViewModel(INavigationService navigation, IDatabaseService database, IPopupProviderService popupProvider)
        {
            WizjerColor = Color.Black;

            _navigation = navigation;
            _database = database;
            _popupProvider = popupProvider;

            settings = StorageGlobal.Settings;

            // The options are built once here from the settings read at construction;
            // OnViewAppearing reloads settings but does not rebuild these options.
            OpcjeSkannera = new MobileBarcodeScanningOptions()
            {
                CameraResolutionSelector = HandleCameraResolutionSelectorDelegate,
                PossibleFormats = settings.ObslugiwaneKody,
                AutoRotate = false,
                TryInverted = true,
                TryHarder = true,
                UseNativeScanning = true,
                DelayBetweenContinuousScans = settings.OdstepMiedzySkanowaniami > 0 ? settings.OdstepMiedzySkanowaniami * 1000 : 500,
                DelayBetweenAnalyzingFrames = 100,
                InitialDelayBeforeAnalyzingFrames = 100
            };

            // Ustawienia domyślne page
            LatarkaWlaczona = false;
            AutoSkanowanie = false;
        }

        #endregion Konfiguracja

        /// <summary>
        /// Skaler rozdzielczości
        /// </summary>
        /// <param name="availableResolutions">możliwe rozdzielczości aktualnego aparatu</param>
        /// <returns>rozdzielczość aparatu ustawiona na najbolsza jako opcja skanner</returns>
        private CameraResolution HandleCameraResolutionSelectorDelegate(System.Collections.Generic.List<CameraResolution> availableResolutions)
        {
            // With no resolution list, 640x480 is assumed; otherwise the widest reported
            // resolution is taken, and for equal widths the earliest in the list wins because
            // OrderByDescending is stable. The choice is kept in cameraResolution, because the
            // marker-line maths in ZeskanowanoKodCommand scales camera pixels to the overlay.
            if (availableResolutions == null || availableResolutions.Count < 1)
            {
                cameraResolution = new CameraResolution { Width = 640, Height = 480 };
                return cameraResolution;
            }
            var resolution = availableResolutions.OrderByDescending(x => x.Width).First();
            cameraResolution = resolution;
            return resolution;
        }

        public async void OnViewAppearing()
        {
            // Resets the viewfinder colour and clears the result icon left from a previous visit.
            WizjerColor = Color.Black;
            Ikonka = string.Empty;

            // A volume key message arms one manual scan; the subscription is removed again in
            // OnViewDisappearing.
            MessagingCenter.Subscribe<object>(this, "volumeKeyPressed", async (sender) =>
            {
                SkanujTrybRecznyCommand.Execute(null);

                return;
            });

            settings = StorageGlobal.Settings;

            // Forgets the last code, so the first code after each appearance is never blocked as a
            // duplicate.
            ostatnioZeskanowanyKod = string.Empty;

            LineY = 0; LineX = 0; LineWidth = 0;

            AktualnaOrientacja = StorageGlobal.Orientacja;


            DeviceOrientation.CrossDeviceOrientation.Current.LockOrientation(AktualnaOrientacja == Models.Enums.Orientacja.Krajobraz ? Plugin.DeviceOrientation.Abstractions.DeviceOrientations.Landscape : Plugin.DeviceOrientation.Abstractions.DeviceOrientations.Portrait);

            Wiadomosc = string.Empty;
            IloscKodow = string.Empty;

            // The transfer object is read once and then cleared. Any other type turns add mode off
            // and leaves the file id as it was.
            if (_navigation.TranferObject != null)
            {
                dodawanieKodowDoPliku = _navigation.TranferObject is DodawaniaKodowPrzezSkanerTransfer;

                if (_navigation.TranferObject is DodawaniaKodowPrzezSkanerTransfer)
                {
                    idAktualnegoPliku = (_navigation.TranferObject as DodawaniaKodowPrzezSkanerTransfer).IdPliku;

                    // Publishes the chosen file as the current one in StorageGlobal for both
                    // modes.
                    StorageGlobal.AktualnyPlik = idAktualnegoPliku;

                    IloscKodow = string.Empty;
                }

                if (_navigation.TranferObject is SkanowanieZawrtosciPlikuTransfer)
                {
                    idAktualnegoPliku = (_navigation.TranferObject as SkanowanieZawrtosciPlikuTransfer).IdPliku;

                    StorageGlobal.AktualnyPlik = idAktualnegoPliku;

                    (int? skanowane, int? wszystkie) = _database.IloscKodow(idAktualnegoPliku);

                    // Shows scanned over total, for example "3 / 10"; a null count prints as
                    // nothing.
                    IloscKodow = $"{skanowane} / {wszystkie}";
                }

                _navigation.TranferObject = null;
            }

            DeviceOrientation.CrossDeviceOrientation.Current.LockOrientation(AktualnaOrientacja == Models.Enums.Orientacja.Krajobraz ? Plugin.DeviceOrientation.Abstractions.DeviceOrientations.Landscape : Plugin.DeviceOrientation.Abstractions.DeviceOrientations.Portrait);

            LatarkaWlaczona = StorageGlobal.Pochodnia;
            AutoSkanowanie = StorageGlobal.AutomatyczneSkanowanie;

            ZeskanowanyKod = string.Empty;

            Skanuj = true;
            // With auto-scan off, results are ignored until a manual trigger sets Analizuj.
            Analizuj = AutoSkanowanie;

            int counter = 0;
            // This appearance's number; OnViewDisappearing increments the counter again so this
            // timer's check fails on its next tick.
            int numerWyswietlenia = ++wyswietlenie;

            // Runs every 500 ms and hides the marker line after it has been seen on two ticks in a
            // row, so it stays about 0.5 to 1 s. It keeps running until the page disappears; the
            // next appearing starts it again.
            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {
                // A marker at X or Y exactly 0 counts as hidden, which also resets the tick
                // counter.
                if (LineX != 0 && LineY != 0)
                {
                    counter++;

                    if (counter > 1)
                    {
                        LineWidth = 0;
                        LineX = 0;
                        LineY = 0;

                        counter = 0;
                    }
                }
                else
                    counter = 0;

                // Returning false stops the timer once a newer appearance or a disappearance has
                // changed the counter.
                return numerWyswietlenia == wyswietlenie;
            });
        }

        public async void OnViewDisappearing()
        {
            MessagingCenter.Unsubscribe<object>(this, "volumeKeyPressed");
            wyswietlenie++;

            Wiadomosc = string.Empty;
            IloscKodow = string.Empty;

            // In add mode the previous page receives the file's fresh contents. Otherwise it
            // receives the plain list of all file headers, not wrapped in a transfer class.
            if (dodawanieKodowDoPliku)
            {
                _navigation.TranferObject = new ZawartoscPlikuTransfer()
                {
                    IdPliku = idAktualnegoPliku,
                    ZawartoscPliku = _database.PobierzZawartoscPliku(idAktualnegoPliku)
                };
            }
            else
            {
                _navigation.TranferObject = _database.PobierzNaglowkiWszystkichPlikow();
            }

            // Releases the lock set on appearing so other pages can rotate freely.
            DeviceOrientation.CrossDeviceOrientation.Current.UnlockOrientation();
        }

        #region Commands

        public RelayCommand CofnijCommand => new RelayCommand(async () =>
        {
            _sounds.Click();
            await _navigation.GoBack();
            return; 
        });

        /// <summary>
        /// Akcja obslugi zeskanowanego kodu
        /// </summary>
        public RelayCommand ZeskanowanoKodCommand => new RelayCommand(() =>
        {
            // Drops the result unless a manual trigger or auto-scan has armed analysis.
            if (!Analizuj)
                return;

            Ikonka = string.Empty;

            // The work is queued to the main thread, so the command returns before the result is
            // handled.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Only the last accepted code is remembered: A then A blocks the second A, but A,
                // B, A accepts all three. A blocked code returns before Analizuj is cleared, so
                // analysis stays armed.
                if (settings.BlokujDuplikaty)
                {
                    if (!string.IsNullOrEmpty(ostatnioZeskanowanyKod))
                    {
                        if (ostatnioZeskanowanyKod.Equals(Result?.Text))
                        {
                            ZeskanowanyKod = $"{AppResources.LabelZablokowanoDuplikat}: {Result?.Text}";
                            return;
                        }
                    }

                    ostatnioZeskanowanyKod = Result?.Text;
                }

                // Disarms further analysis while this result is handled; only the auto-scan check
                // at the end arms it again.
                Skanuj = true;
                Analizuj = false;

                LineWidth = 0;
                LineX = 0;
                LineY = 0;

                ZeskanowanyKod = $"{AppResources.LabelZeskanowano}: {Result?.Text}";

                try
                {
                    _sounds.Scan();
                    // On iOS a 200 ms pause follows the sound; other platforms vibrate for 200 ms
                    // instead.
                    if(Device.RuntimePlatform == Device.iOS)
                    await Task.Delay(200);
                    if (Device.RuntimePlatform != Device.iOS)
                        CrossVibrate.Current?.Vibration(TimeSpan.FromMilliseconds(200));

                    // The marker line is drawn only in add mode and needs at least two result
                    // points and a known camera resolution.
                    if (dodawanieKodowDoPliku && Result != null && Result.ResultPoints != null && Result.ResultPoints.Count() >= 2 && cameraResolution != null)
                    {
                        // In portrait the camera height scales onto the overlay width and Y is
                        // counted from the bottom. With a 1920x1080 camera and a 360x640 overlay,
                        // both scales are 3, so point (540, 960) gives LineX 180 and LineY 640 -
                        // 320 = 320, and a 300-pixel segment gives LineWidth 100.
                        if (DeviceOrientation.CrossDeviceOrientation.Current.CurrentOrientation == Plugin.DeviceOrientation.Abstractions.DeviceOrientations.Portrait ||
                            DeviceOrientation.CrossDeviceOrientation.Current.CurrentOrientation == Plugin.DeviceOrientation.Abstractions.DeviceOrientations.PortraitFlipped)
                        {
                            LineWidth = ResultPoint.distance(Result?.ResultPoints[1], Result?.ResultPoints[0]) / (cameraResolution.Height / OverlayWidth);
                            LineX = Result.ResultPoints[1].X / (cameraResolution.Height / OverlayWidth);
                            LineY = OverlayHeight - (Result.ResultPoints[1].Y / (cameraResolution.Width / OverlayHeight));
                        }
                        else
                        {
                            // In landscape the axes map directly and the line starts at the first
                            // result point.
                            LineWidth = ResultPoint.distance(Result?.ResultPoints[1], Result?.ResultPoints[0]) / (cameraResolution.Width / OverlayWidth);
                            LineX = Result.ResultPoints[0].X / (cameraResolution.Width / OverlayWidth);
                            LineY = Result.ResultPoints[0].Y / (cameraResolution.Height / OverlayHeight);
                        }
                    }
                }
                catch { }



                if (dodawanieKodowDoPliku)
                {
                    (int? skanowane, int? wszystkie) = _database.IloscKodow(idAktualnegoPliku);

                    // Without the full version, a file already holding 30 or more codes gets
                    // nothing added. The method returns before auto-scan re-arms, so scanning
                    // stops until a manual trigger. With 29 codes, the code is added and the label
                    // shows 30.
                    if (wszystkie >= 30 && !StorageGlobal.PelnaWersja)
                    {
                        IloscKodow = $"{wszystkie}";
                        await Application.Current.MainPage.DisplayAlert("", AppResources.MessageOsignietoLimitWersjiFreeBezZakupu, "OK");
                        return;
                    }
                    _database.DodajWpisDoPliku(idAktualnegoPliku, Result?.Text);

                    // If the total is null the entry is still added but the count label is not
                    // updated.
                    if (wszystkie != null)
                        IloscKodow = $"{wszystkie + 1}";
                }
                else
                {
                    (bool zeskanowano, bool juzZeskanowano) czyZeskanowano = _database.ZeskanowanoKodZPliku(idAktualnegoPliku, Result?.Text);

                    // Three outcomes: a known code scanned before, a known code scanned now for
                    // the first time, or a code not in the file. Each sets its own icon, theme
                    // colour and message.
                    if (czyZeskanowano.zeskanowano)
                    {
                        if (czyZeskanowano.juzZeskanowano)
                        {
                            Ikonka = ImageSource.FromResource("TicketScanner.Graphics.scanned_code.png");
                            WizjerColor = (Color)Application.Current.Resources["ScannedColor"];
                            Wiadomosc = AppResources.MessageJuzZeskanowany;
                        }
                        else
                        {
                            Ikonka = ImageSource.FromResource("TicketScanner.Graphics.correct_code.png");
                            WizjerColor = (Color)Application.Current.Resources["CorrectColor"];
                            Wiadomosc = AppResources.MessagePrawidlowy;
                        }
                    }
                    else
                    {
                        Ikonka = ImageSource.FromResource("TicketScanner.Graphics.invalid_code.png");
                        WizjerColor = (Color)Application.Current.Resources["InvalidColor"];
                        Wiadomosc = AppResources.MessageNieprawidlowe;
                    }

                    (int? skanowane, int? wszystkie) = _database.IloscKodow(idAktualnegoPliku);

                    // Refreshes the scanned over total label after the check, which may have
                    // marked the code.
                    IloscKodow = $"{skanowane} / {wszystkie}";
                }

                // One-shot timer: the icon clears after the same interval used between continuous
                // scans, and returning false stops it.
                Device.StartTimer(TimeSpan.FromMilliseconds(settings.OdstepMiedzySkanowaniami > 0 ? settings.OdstepMiedzySkanowaniami * 1000 : 500), () =>
                {
                    Ikonka = null;
                    return false;
                });




                if (AutoSkanowanie)
                    Analizuj = true;

                return;
            });
        });

        /// <summary>
        /// Switches between the two orientations, locks the device to the new one and stores it
        /// globally so the next appearance starts in it; other enum values leave the lock
        /// unchanged.
        /// </summary>
        public RelayCommand AutorotacjaCommand => new RelayCommand(() =>
        {
            _sounds.Click();
            switch (AktualnaOrientacja)
            {
                case Models.Enums.Orientacja.Portret:
                    AktualnaOrientacja = Models.Enums.Orientacja.Krajobraz;
                    DeviceOrientation.CrossDeviceOrientation.Current.LockOrientation(Plugin.DeviceOrientation.Abstractions.DeviceOrientations.Landscape);
                    break;
                case Models.Enums.Orientacja.Krajobraz:
                    AktualnaOrientacja = Models.Enums.Orientacja.Portret;
                    DeviceOrientation.CrossDeviceOrientation.Current.LockOrientation(Plugin.DeviceOrientation.Abstractions.DeviceOrientations.Portrait);
                    break;
            }

            StorageGlobal.Orientacja = AktualnaOrientacja;
        });

        /// <summary>
        /// Akcja wywolywana przy zmianie widoku powoduje ustawienie przmierzu wizjera wzgledem orientacji
        /// </summary>
        public RelayCommand GridSizeChangeCommand => new RelayCommand(() =>
        {
            // Star sizes split the viewfinder rows: in portrait the middle row gets half the
            // height (25/50/25), in landscape 80 percent (10/80/10).
            if (DeviceOrientation.CrossDeviceOrientation.Current.CurrentOrientation == Plugin.DeviceOrientation.Abstractions.DeviceOrientations.Portrait ||
                DeviceOrientation.CrossDeviceOrientation.Current.CurrentOrientation == Plugin.DeviceOrientation.Abstractions.DeviceOrientations.PortraitFlipped)
            {
                WizjerGora = new GridLength(25, GridUnitType.Star);
                WizjerSrodek = new GridLength(50, GridUnitType.Star);
                WizjerDol = new GridLength(25, GridUnitType.Star);
            }
            else
            {
                WizjerGora = new GridLength(10, GridUnitType.Star);
                WizjerSrodek = new GridLength(80, GridUnitType.Star);
                WizjerDol = new GridLength(10, GridUnitType.Star);
            }

        });

        public RelayCommand AutoSkanowanieCommand => new RelayCommand(() =>
        {
            _sounds.Click(); 
            // Turning auto-scan on arms analysis immediately; turning it off disarms it. The
            // choice is persisted for the next appearance.
            AutoSkanowanie = !AutoSkanowanie;

            if (!AutoSkanowanie)
            {
                Skanuj = true;
                Analizuj = false;
            }
            else
            {
                Skanuj = true;
                Analizuj = true;
            }

            StorageGlobal.AutomatyczneSkanowanie = AutoSkanowanie;
        });

        /// <summary>
        /// Arms analysis of the next result and clears the last result text; the volume key uses
        /// this command too.
        /// </summary>
        public RelayCommand SkanujTrybRecznyCommand => new RelayCommand(() =>
        {
            Skanuj = true;
            Analizuj = true;

            ZeskanowanyKod = string.Empty;
        });

        public RelayCommand LatarkaCommand => new RelayCommand(() =>
        {
            _sounds.Click();
            LatarkaWlaczona = !LatarkaWlaczona;

            // Stores the torch state globally so the next appearance restores it.
            StorageGlobal.Pochodnia = LatarkaWlaczona;
        });

        public RelayCommand RaczkaCommand => new RelayCommand(async () =>
        {
            if (wprowadzamRecznie)
                return;

            wprowadzamRecznie = true;

            try
            {
                Skanuj = true;
                Analizuj = true;

                ZeskanowanyKod = string.Empty;

                // Analysis is armed before the popup opens, and the guard flag is reset in finally
                // even if the popup throws.
                ReczneWprowadzanieKodu kod = await _popupProvider.ReczneWprowadzanieKodow(true);

                if (kod != null && kod.Kontynuj)
                {
                    if (!string.IsNullOrEmpty(kod?.KodKreskowy))
                    {
                        // Typed codes become a synthetic EAN_13 result with two zero points, then
                        // go through the same handler as camera scans, including duplicate
                        // blocking and the file limit.
                        Result = new Result(kod.KodKreskowy, new byte[2], new ResultPoint[] { new ResultPoint(0, 0), new ResultPoint(0, 0) }, BarcodeFormat.EAN_13);

                        ZeskanowanoKodCommand.Execute(null);
                    }
                }
            }
            finally
            {
                wprowadzamRecznie = false;
            }
        });

        #endregion Commands
    }
}
