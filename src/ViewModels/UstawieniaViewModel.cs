/*
 * Loads the app-wide settings into properties when the settings page appears and writes them back
 * when it disappears. It also unlocks the full version by licence key, purchase or purchase
 * restore. OnViewAppearing copies StorageGlobal values into the properties, replaces an unusable
 * separator with a semicolon, and turns the stored barcode format list into one flag per format.
 * OnViewDisappearing reverses this: it rebuilds the list from the flags and reassigns
 * StorageGlobal.Settings. The two methods mirror each other, so a setting or format handled in
 * only one of them would not survive a visit to the page.
 */
using TicketScanner.Services.Database;
using TicketScanner.Services.InAppPurchase;
using TicketScanner.Services.Navigation;
using TicketScanner.Services.Popup;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using TicketScanner.Models;
using TicketScanner.Storage;
using Xamarin.Forms;
using ZXing;

namespace TicketScanner.ViewModels
{
    public class UstawieniaViewModel : BaseViewModel
    {
        public string Separator
        {
            get => separator;
            set
            {
                separator = value;
                RaisePropertyChanged("Separator");
            }
        }

        /// <summary>
        /// Kept in StorageGlobal.SkanerSprzetowy, apart from the settings object.
        /// </summary>
        public bool UzyjSkaneraSprzetowego
        {
            get => uzyjSkaneraSprzetowego;
            set
            {
                uzyjSkaneraSprzetowego = value;
                RaisePropertyChanged("UzyjSkaneraSprzetowego");
            }
        }
        public bool SeparatorWidoczny
        {
            get => separatorWidoczny;
            set
            {
                separatorWidoczny = value;
                RaisePropertyChanged("SeparatorWidoczny");
            }
        }
        /// <summary>
        /// True while the full version is locked. OnViewAppearing and the purchase commands set it;
        /// the licence key path leaves it alone.
        /// </summary>
        public bool KupPelnaWersjaWAplikacji
        {
            get => kupPelnaWersjaWAplikacji;
            set
            {
                kupPelnaWersjaWAplikacji = value;
                RaisePropertyChanged("KupPelnaWersjaWAplikacji");
            }
        }
        public List<string> SekundyList
        {
            get => sekundyList;
            set
            {
                sekundyList = value;
                RaisePropertyChanged("SekundyList");
            }
        }
        public bool KopiaZapasowaWidoczne
        {
            get => kopiaZapasowaWidoczne;
            set
            {
                kopiaZapasowaWidoczne = value;
                RaisePropertyChanged("KopiaZapasowaWidoczne");
            }
        }
        public bool BlokujDuplikaty
        {
            get => blokujDuplikaty;
            set
            {
                blokujDuplikaty = value;
                RaisePropertyChanged("BlokujDuplikaty");
            }
        }
        /// <summary>
        /// Whole seconds between scans. The scanning view model waits this many seconds times 1000
        /// ms, or 500 ms when the value is zero or less.
        /// </summary>
        public int OdstepyMiedzySkanowaniem
        {
            get => odstepyMiedzySkanowaniem;
            set
            {
                odstepyMiedzySkanowaniem = value;
                RaisePropertyChanged("OdstepyMiedzySkanowaniem");
            }
        }
        public bool AutoSkanowanie
        {
            get => autoSkanowanie;
            set
            {
                autoSkanowanie = value;
                RaisePropertyChanged("AutoSkanowanie");
            }
        }
        /// <summary>
        /// Starts true, so the unlock option shows until OnViewAppearing reads
        /// StorageGlobal.PelnaWersja.
        /// </summary>
        public bool OdblokujPelnaWersjeWidoczne
        {
            get => odblokujPelnaWersjeWidoczne;
            set
            {
                odblokujPelnaWersjeWidoczne = value;
                RaisePropertyChanged("OdblokujPelnaWersjeWidoczne");
            }
        }
        public bool WibracjaPoZeskanowaniu
        {
            get => wibracjaPoZeskanowaniu;
            set
            {
                wibracjaPoZeskanowaniu = value;
                RaisePropertyChanged("WibracjaPoZeskanowaniu");
            }
        }
        public bool DzwiekPoZeskanowaniu
        {
            get => dzwiekPoZeskanowaniu;
            set
            {
                dzwiekPoZeskanowaniu = value;
                RaisePropertyChanged("DzwiekPoZeskanowaniu");
            }
        }

        /// <summary>
        /// One flag per barcode format. OnViewAppearing only switches flags on, and
        /// OnViewDisappearing turns every true flag into an entry of ObslugiwaneKody.
        /// </summary>
        public bool Pdf417
        {
            get => pdf417;
            set
            {
                pdf417 = value;
                RaisePropertyChanged("Pdf417");
            }
        }
        public bool Itf
        {
            get => itf;
            set
            {
                itf = value;
                RaisePropertyChanged("Itf");
            }
        }
        public bool Code39
        {
            get => code39;
            set
            {
                code39 = value;
                RaisePropertyChanged("Code39");
            }
        }
        public bool Code93
        {
            get => code93;
            set
            {
                code93 = value;
                RaisePropertyChanged("Code93");
            }
        }
        public bool Code128
        {
            get => code128;
            set
            {
                code128 = value;
                RaisePropertyChanged("Code128");
            }
        }
        public bool Ean13
        {
            get => ean13;
            set
            {
                ean13 = value;
                RaisePropertyChanged("Ean13");
            }
        }
        public bool Ean8
        {
            get => ean8;
            set
            {
                ean8 = value;
                RaisePropertyChanged("Ean8");
            }
        }
        public bool UpcA
        {
            get => upcA;
            set
            {
                upcA = value;
                RaisePropertyChanged("UpcA");
            }
        }
        public bool UpcE
        {
            get => upcE;
            set
            {
                upcE = value;
                RaisePropertyChanged("UpcE");
            }
        }
        public bool DataMatrix
        {
            get => dataMatrix;
            set
            {
                dataMatrix = value;
                RaisePropertyChanged("DataMatrix");
            }
        }
        public bool QRCode
        {
            get => qRCode;
            set
            {
                qRCode = value;
                RaisePropertyChanged("QRCode");
            }
        }

        /// <summary>
        /// This is the default until settings load, and the value used whenever the stored
        /// separator is rejected.
        /// </summary>
        private string separator = ";";
        private bool uzyjSkaneraSprzetowego;
        private bool separatorWidoczny;
        private bool kupPelnaWersjaWAplikacji;
        private List<string> sekundyList;
        private bool kopiaZapasowaWidoczne;
        private bool blokujDuplikaty;
        private int odstepyMiedzySkanowaniem;
        private bool autoSkanowanie;
        private bool odblokujPelnaWersjeWidoczne = true;
        private bool wibracjaPoZeskanowaniu =true;
        private bool dzwiekPoZeskanowaniu = true;

        private bool pdf417;
        private bool itf;
        private bool code39;
        private bool code93;
        private bool code128;
        private bool ean13;
        private bool ean8;
        private bool upcA;
        private bool upcE;
        private bool dataMatrix;
        private bool qRCode;

        readonly IDatabaseService _database;
        readonly INavigationService _navigation;
        readonly IPopupProviderService _popupProvider;
        readonly IPurchase _purchase;
        public UstawieniaViewModel(INavigationService navigation, IDatabaseService database,
            IPopupProviderService popupProvider, IPurchase purchase)
        {
            _navigation = navigation;
            _database = database;
            _popupProvider = popupProvider;
            _purchase = purchase;
        }

        public async void OnViewAppearing()
        {
            // The try/finally hides the progress bar even if reading the settings throws.
            ProgressBarIsVisible = true;
            try
            {
                KupPelnaWersjaWAplikacji = !StorageGlobal.PelnaWersja;
                OdblokujPelnaWersjeWidoczne = !StorageGlobal.PelnaWersja;
                UzyjSkaneraSprzetowego = StorageGlobal.SkanerSprzetowy;
                // Assigning null first raises two change notifications, first with null and then
                // with the new list.
                SekundyList = null;
                SekundyList = new List<string> { AppResources.Label0Sekund, AppResources.Label1Sekunda, AppResources.Label2Sekundy, AppResources.Label3Sekundy, AppResources.Label4Sekundy, AppResources.Label5Sekund };
                var settings = StorageGlobal.Settings;
                // With null settings, the properties keep their previous values; the locator hands
                // out one shared instance, so those may be from an earlier visit.
                if (settings != null)
                {
                    BlokujDuplikaty = settings.BlokujDuplikaty;
                    OdstepyMiedzySkanowaniem = settings.OdstepMiedzySkanowaniami;
                    DzwiekPoZeskanowaniu = settings.DzwiekPoZeskanowaniu;
                    WibracjaPoZeskanowaniu = settings.WibracjaPoZeskanowaniu;
                    AutoSkanowanie = settings.AutoSkanowanieWeWlasnymTypie;
                    // The separator must be exactly one character that is not a letter or digit:
                    // "," is kept, while "", "ab" and "a" all become ";". Count() here counts
                    // characters.
                    if (string.IsNullOrEmpty(settings.Separator) || settings.Separator.Count() > 1 || char.IsLetterOrDigit(settings.Separator.FirstOrDefault()))
                    {
                        Separator = ";";
                    }
                    else
                    {
                        Separator = settings.Separator;
                    }

                    // Flags for formats not in the list keep their current value. Formats without
                    // a case are skipped here, and because the list is rebuilt from the flags,
                    // they are dropped on the next save.
                    foreach (var barcode in settings.ObslugiwaneKody)
                    {
                        switch (barcode)
                        {
                            case BarcodeFormat.QR_CODE:
                                QRCode = true;
                                break;
                            case BarcodeFormat.DATA_MATRIX:
                                DataMatrix = true;
                                break;
                            case BarcodeFormat.UPC_E:
                                UpcE = true;
                                break;
                            case BarcodeFormat.UPC_A:
                                UpcA = true;
                                break;
                            case BarcodeFormat.EAN_8:
                                Ean8 = true;
                                break;
                            case BarcodeFormat.EAN_13:
                                Ean13 = true;
                                break;
                            case BarcodeFormat.CODE_93:
                                Code93 = true;
                                break;
                            case BarcodeFormat.CODE_128:
                                Code128 = true;
                                break;
                            case BarcodeFormat.CODE_39:
                                Code39 = true;
                                break;
                            case BarcodeFormat.ITF:
                                Itf = true;
                                break;
                            case BarcodeFormat.PDF_417:
                                Pdf417 = true;
                                break;
                        }
                    }
                }
            }
            finally
            {
                ProgressBarIsVisible = false;
            }
        }
        public async void OnViewDisappearing()
        {
            ProgressBarIsVisible = true;

            // Writes go into the object returned by StorageGlobal.Settings, and that object is
            // assigned back below.
            StorageGlobal.SkanerSprzetowy = UzyjSkaneraSprzetowego;
            var settings = StorageGlobal.Settings;
            settings.WibracjaPoZeskanowaniu = WibracjaPoZeskanowaniu;
            settings.DzwiekPoZeskanowaniu = DzwiekPoZeskanowaniu;
            settings.AutoSkanowanieWeWlasnymTypie = AutoSkanowanie;
            settings.OdstepMiedzySkanowaniami = OdstepyMiedzySkanowaniem;
            settings.BlokujDuplikaty = BlokujDuplikaty;
            settings.Separator = Separator;

            // The list is built in a fixed order, from PDF_417 to QR_CODE, whatever order the
            // formats were stored in.
            var listaKodow = new List<BarcodeFormat>();
            if (Pdf417)
            {
                listaKodow.Add(BarcodeFormat.PDF_417);
            }
            if (Itf)
            {
                listaKodow.Add(BarcodeFormat.ITF);
            }
            if (Code39)
            {
                listaKodow.Add(BarcodeFormat.CODE_39);
            }
            if (Code93)
            {
                listaKodow.Add(BarcodeFormat.CODE_93);
            }
            if (Code128)
            {
                listaKodow.Add(BarcodeFormat.CODE_128);
            }
            if (Ean13)
            {
                listaKodow.Add(BarcodeFormat.EAN_13);
            }
            if (Ean8)
            {
                listaKodow.Add(BarcodeFormat.EAN_8);
            }
            if (UpcA)
            {
                listaKodow.Add(BarcodeFormat.UPC_A);
            }
            if (UpcE)
            {
                listaKodow.Add(BarcodeFormat.UPC_E);
            }
            if (DataMatrix)
            {
                listaKodow.Add(BarcodeFormat.DATA_MATRIX);
            }
            if (QRCode)
            {
                listaKodow.Add(BarcodeFormat.QR_CODE);
            }
            // The stored list is replaced entirely; an empty list results when no flag is set.
            settings.ObslugiwaneKody = listaKodow;
            // The setter is called twice, first with null and then with the edited object.
            StorageGlobal.Settings = null;
            StorageGlobal.Settings = settings;

            ProgressBarIsVisible = false;
        }

        public RelayCommand CofnijCommand
        {
            // Each read of the property builds a new command.
            get => new RelayCommand(async () =>
            {
                _sounds.Click();
                await _navigation.GoBack();
            });
        }

        public RelayCommand OdblokujPelnaWersjeCommand
        {
            get => new RelayCommand(async () =>
            {
                // The progress text is cleared so no leftover text shows while the key popup is
                // open.
                ProgressBarText = string.Empty;
                ProgressBarIsVisible = true;

                try
                {
                    var key = await _popupProvider.KluczLicencji();
                    // An empty or null key, for example from a cancelled popup, ends the command
                    // with no message.
                    if (!string.IsNullOrEmpty(key))
                    {
                        // A key that does not parse as a long, such as one with letters or too
                        // many digits, gets the invalid-key alert.
                        if (long.TryParse(key, out long result))
                        {
                            // The key must be greater than the constant; a key equal to it, or any
                            // smaller number, is rejected here.
                            if (result > 98765417)
                            {
                                long reszta = 1;
                                try
                                {
                                    reszta = result % 98765417;
                                }
                                catch (Exception ex)
                                {
                                    await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "Ok");
                                }
                                // Only a key that is an exact multiple of the constant leaves a
                                // remainder of zero and unlocks the full version. Any other value
                                // leads to the invalid-key alert.
                                if (reszta == 0)
                                {
                                    StorageGlobal.PelnaWersja = true;
                                    // Only the unlock option is hidden here; the buy option flag
                                    // is refreshed on the next OnViewAppearing.
                                    OdblokujPelnaWersjeWidoczne = false;
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert(AppResources.MessageKluczLicencji, AppResources.MessageKluczNIeprawidlowy, "Ok");
                                }
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert(AppResources.MessageKluczLicencji, AppResources.MessageKluczNIeprawidlowy, "Ok");
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(AppResources.MessageKluczLicencji, AppResources.MessageKluczNIeprawidlowy, "Ok");
                        }
                    }
                }
                finally
                {
                    ProgressBarIsVisible = false;
                }
            });
        }

        public RelayCommand KupPelnaWersjeCommand
        {
            get => new RelayCommand(async () =>
            {
                // Nothing happens once the full version is unlocked.
                if (!StorageGlobal.PelnaWersja)
                {
                    var result = await _purchase.BuyFullVersion();
                    if (result)
                    {
                        // The flags are recomputed from PelnaWersja rather than set to false, so
                        // they hide only if the purchase left PelnaWersja true.
                        KupPelnaWersjaWAplikacji = !StorageGlobal.PelnaWersja;
                        OdblokujPelnaWersjeWidoczne = !StorageGlobal.PelnaWersja;
                    }
                }

            });
        }

        public RelayCommand PrzywrocPelnaWersjeCommand
        {
            get => new RelayCommand(async () =>
            {
                if (!StorageGlobal.PelnaWersja)
                {
                    // The restore path depends on CheckPurchase confirming an existing purchase.
                    if (await _purchase.CheckPurchase())
                    {
                        var settings = StorageGlobal.PurchaseInApp;

                        // The null-conditional reads print blanks when no purchase record is
                        // stored.
                        await Application.Current.MainPage.DisplayAlert("App", $"{AppResources.MessageJuzKupione}\r\nProductId: {settings?.ProductId}\r\nPeyload:{settings?.Peyload}\r\nPurchaseToken:{settings?.PurchaseToken}\r\nTransationDateTime: {settings?.PurchasedDateTime}", "Ok");
                        // Both options are hidden directly; PelnaWersja is not set by this
                        // command.
                        KupPelnaWersjaWAplikacji = false;
                        OdblokujPelnaWersjeWidoczne = false;
                    }
                    else
                    {
                        // The error shows only when CheckPurchase reports that nothing was bought.
                        await Application.Current.MainPage.DisplayAlert("Error", AppResources.MessageNotPurchasedYet, "Ok");

                    }
                }

            });
        }
    }
}
