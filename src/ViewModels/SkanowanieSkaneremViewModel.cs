/*
 * Takes codes that arrive as text in an entry and either appends each one to a file or checks it
 * against a file's codes, showing the result through a count label, icon, background colour and
 * message. OnViewAppearing reads the navigation transfer object to choose the mode and the file
 * id, stores the id in StorageGlobal.AktualnyPlik, and then refocuses the entry.
 * TextChangedCommand handles each non-empty text on the main thread. OnViewDisappearing clears the
 * display state and the last accepted code, but the mode and file id carry over to the next visit
 * unless a new transfer object arrives.
 */
using TicketScanner.Models.DTO;
using TicketScanner.Services.Database;
using TicketScanner.Services.Navigation;
using TicketScanner.Services.Popup;
using GalaSoft.MvvmLight.Command;
using System;
using TicketScanner.Storage;
using Xamarin.Forms;

namespace TicketScanner.ViewModels
{
    public class SkanowanieSkaneremViewModel : BaseViewModel
    {
        public string IloscKodow
        {
            get => iloscKodow;
            set
            {
                iloscKodow = value;
                RaisePropertyChanged("IloscKodow");
            }
        }
        public ImageSource Ikonka
        {
            get => ikonka;
            set
            {
                ikonka = value;
                RaisePropertyChanged("Ikonka");
            }
        }
        public string ZeskanowanyKod
        {
            get => zeskanowanyKod;
            set
            {
                zeskanowanyKod = value;
                RaisePropertyChanged("ZeskanowanyKod");
            }
        }
        public string ZeskanowanyText
        {
            get => zeskanowanyText;
            set
            {
                zeskanowanyText = value;
                RaisePropertyChanged("ZeskanowanyText");
            }
        }
        public Color KolorTla
        {
            get => kolorTla;
            set
            {
                kolorTla = value;
                RaisePropertyChanged("KolorTla");
            }
        }
        public string Wiadomosc
        {
            get => wiadomosc;
            set
            {
                wiadomosc = value;
                RaisePropertyChanged("Wiadomosc");
            }
        }

        /// <summary>
        /// Read once in the constructor, not on each appearance, so this view model keeps whatever
        /// object the getter returned at that moment.
        /// </summary>
        Models.Settings settings { get; set; }
        private string iloscKodow = "";
        private ImageSource ikonka;
        private string zeskanowanyKod;
        private string zeskanowanyText;
        private Color kolorTla = Color.FromHex("#FFF2F2F2");
        private string wiadomosc = "";
        /// <summary>
        /// True appends scanned codes to the file; false checks them against it. Only
        /// OnViewAppearing sets it, from the type of the transfer object.
        /// </summary>
        private bool dodawanieKodowDoPliku = false;
        private Guid idAktualnegoPliku = Guid.Empty;
        /// <summary>
        /// The last code accepted while duplicate blocking is on. Each scan is compared only with
        /// this one value, not with the whole history.
        /// </summary>
        private string ostatnioZeskanowanyKod;
        private bool wprowadzamRecznie;
        private Entry _kodEntry;
        readonly IDatabaseService _database;
        readonly INavigationService _navigation;
        readonly IPopupProviderService _popupProvider;

        public SkanowanieSkaneremViewModel(INavigationService navigation, IDatabaseService database,
            IPopupProviderService popupProvider)
        {
            _navigation = navigation;
            _database = database;
            _popupProvider = popupProvider;

            settings = StorageGlobal.Settings;
        }
        public async void OnViewAppearing(Entry kodEntry)
        {
            _kodEntry = kodEntry;
            // With no transfer object, the mode and file id from the previous visit stay in force.
            if (_navigation.TranferObject != null)
            {
                // The content-check transfer type leaves this false, so that transfer selects
                // check mode.
                dodawanieKodowDoPliku = _navigation.TranferObject is DodawaniaKodowPrzezSkanerTransfer;
                if (_navigation.TranferObject is DodawaniaKodowPrzezSkanerTransfer)
                {
                    idAktualnegoPliku = ((DodawaniaKodowPrzezSkanerTransfer)_navigation.TranferObject).IdPliku;
                    StorageGlobal.AktualnyPlik = idAktualnegoPliku;
                    IloscKodow = string.Empty;
                }
                if (_navigation.TranferObject is SkanowanieZawrtosciPlikuTransfer)
                {
                    idAktualnegoPliku = ((SkanowanieZawrtosciPlikuTransfer)_navigation.TranferObject).IdPliku;
                    StorageGlobal.AktualnyPlik = idAktualnegoPliku;
                    (int? ok, int? all) informacjaOKluczach = _database.IloscKodow(idAktualnegoPliku);
                    // Shows matched codes over total codes, for example "3 / 10" when the database
                    // reports ok = 3 and all = 10. A null count prints as an empty side.
                    IloscKodow = $"{informacjaOKluczach.ok} / {informacjaOKluczach.all}";
                }
                // Clearing the transfer object consumes it, so coming back to this page without a
                // new one does not reset the count or reread the file.
                _navigation.TranferObject = null;
            }

            // Refocuses the entry after 10 ms. The callback returns false, so the timer fires only
            // once.
            Device.StartTimer(TimeSpan.FromMilliseconds(10), () =>
            {
                TappedCommand.Execute(null);
                return false;
            });
        }

        public async void OnViewDisappearing()
        {
            KolorTla = Color.FromHex("#FFF2F2F2");
            ZeskanowanyText = null;
            ZeskanowanyKod = null;
            Wiadomosc = null;
            IloscKodow = null;
            // Forgetting the last code means the first scan of the next visit is never blocked as
            // a duplicate.
            ostatnioZeskanowanyKod = null;
        }

        public RelayCommand TappedCommand
        {
            get => new RelayCommand(async () =>
            {
                if (_kodEntry != null)
                {
                    // Dropping focus and taking it again moves input back to the entry, and the
                    // null check covers a call made before OnViewAppearing has stored it.
                    _kodEntry.Unfocus();
                    _kodEntry.Focus();
                }
            });
        }

        public RelayCommand CofnijCommand
        {
            get => new RelayCommand(async () =>
            {
                _sounds.Click();
                await _navigation.GoBack();
            });
        }

        public RelayCommand<TextChangedEventArgs> TextChangedCommand => new RelayCommand<TextChangedEventArgs>(async args =>
        {
            // Null or empty text is ignored, so a cleared entry causes no lookup and no insert.
            if (string.IsNullOrEmpty(args.NewTextValue))
            {
                return;
            }
            Ikonka = string.Empty;
            // The handling is queued on the main thread; the assignment after this block can
            // therefore run before it.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (settings.BlokujDuplikaty)
                {
                    // Only back-to-back repeats are blocked: for scans A, A, B, A, the second A is
                    // rejected, while B and the last A are accepted. A rejected code does not
                    // replace the stored one.
                    if (!string.IsNullOrEmpty(ostatnioZeskanowanyKod) && ostatnioZeskanowanyKod.Equals(args.NewTextValue))
                    {
                        ZeskanowanyKod = $"{AppResources.LabelZablokowanoDuplikat}: {args.NewTextValue}";
                        return;
                    }
                    ostatnioZeskanowanyKod = args.NewTextValue;
                }

                ZeskanowanyKod = $"{AppResources.LabelZeskanowano}: {args.NewTextValue}";

                if (dodawanieKodowDoPliku)
                {
                    (int? ok, int? all) informacjaOKluczach = _database.IloscKodow(idAktualnegoPliku);
                    // The free version stops at 30 codes: with all = 29, the code is added and the
                    // label shows 30; with all = 30, an alert shows and nothing is added. A null
                    // count skips the limit, because a null comparison is false.
                    int maxWartoscWWersjiFree = 30;
                    if (informacjaOKluczach.all >= maxWartoscWWersjiFree && !StorageGlobal.PelnaWersja)
                    {
                        IloscKodow = $"{informacjaOKluczach.all}";
                        await Application.Current.MainPage.DisplayAlert("", AppResources.MessageOsignietoLimitWersjiFreeBezZakupu, "OK");
                        return;
                    }
                    _database.DodajWpisDoPliku(idAktualnegoPliku, args.NewTextValue);
                    // When the count is null, the code is still stored but the label is left
                    // unchanged.
                    if (informacjaOKluczach.all != null)
                    {
                        IloscKodow = $"{informacjaOKluczach.all + 1}";
                    }
                }
                else
                {
                    ( bool znaleziono, bool zeskanowany) pobranieWarosciScan = _database.ZeskanowanoKodZPliku(idAktualnegoPliku, args.NewTextValue);
                    // There are three outcomes: found and already scanned, found and not yet
                    // scanned, or not in the file. Each sets its own icon, colour resource and
                    // message.
                    if (pobranieWarosciScan.znaleziono)
                    {
                        if (pobranieWarosciScan.zeskanowany)
                        {
                            Ikonka = ImageSource.FromResource("TicketScanner.Graphics.scanned_code.png");
                            KolorTla = (Color)Application.Current.Resources["ScannedColor"];
                            Wiadomosc = AppResources.MessageJuzZeskanowany;
                        }
                        else
                        {
                            Ikonka = ImageSource.FromResource("TicketScanner.Graphics.correct_code.png");
                            KolorTla = (Color)Application.Current.Resources["CorrectColor"];
                            Wiadomosc = AppResources.MessagePrawidlowy;
                        }
                    }
                    else
                    {
                        Ikonka = ImageSource.FromResource("TicketScanner.Graphics.invalid_code.png");
                        KolorTla = (Color)Application.Current.Resources["InvalidColor"];
                        Wiadomosc = AppResources.MessageNieprawidlowe;
                    }
                    (int? ok, int? all) informacjaOKluczach = _database.IloscKodow(idAktualnegoPliku);
                    // The count is reread after the check so the label reflects the lookup that
                    // just happened.
                    IloscKodow = $"{informacjaOKluczach.ok} / {informacjaOKluczach.all}";
                }
                // The setting is in seconds: 2 gives 2000 ms. A value of zero or less falls back
                // to 500 ms. The icon is then cleared once.
                Device.StartTimer(TimeSpan.FromMilliseconds(settings.OdstepMiedzySkanowaniami > 0 ? settings.OdstepMiedzySkanowaniami * 1000 : 500), () =>
                {
                    Ikonka = null;
                    return false;
                });
            });

            // The text is cleared at once; the queued work uses args.NewTextValue, so clearing
            // does not change the code it handles.
            ZeskanowanyText = string.Empty;
        });
    }
}
