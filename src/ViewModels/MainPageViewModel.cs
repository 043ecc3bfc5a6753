/*
 * Drives the main menu page. Most tile commands follow one pattern: ignore a tap while their own
 * flag is set, show the progress bar, play a click, pulse the tapped StackLayout, then navigate or
 * run a task, and finally clear the flag and hide the bar. Adding a file goes through a name popup
 * and an input-method popup, optional file picking and validation, a database insert, and then
 * either navigation or a purchase offer. The new file's id is stored in
 * StorageGlobal.AktualnyPlik, which the scan, content and send commands read. OnViewAppearing and
 * OnViewDisappearing pair up to subscribe and unsubscribe the error message handler.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using TicketScanner.Models.DTO;
using TicketScanner.Models.Enums;
using TicketScanner.Services.Database;
using TicketScanner.Services.Helpers;
using TicketScanner.Services.InAppPurchase;
using TicketScanner.Services.Navigation;
using TicketScanner.Services.Platform;
using TicketScanner.Services.Popup;
using TicketScanner.Storage;
using TicketScanner.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Permissions = Xamarin.Essentials.Permissions;

namespace TicketScanner.ViewModels
{
    public class MainPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds the inverse of StorageGlobal.PelnaWersja; the constructor, OnViewAppearing and
        /// each successful purchase recompute it.
        /// </summary>
        bool pelnaWersjaWidoczne;
        /// <summary>
        /// These are per-command re-entrancy flags: a command body returns at once while its flag
        /// is set, and its finally block clears it, so a second tap during the awaits is ignored.
        /// </summary>
        bool dodajPlikTapped = false;
        bool wczytapePlikiTapped = false;
        bool ustawieniaTapped = false;
        bool pelnaWersjaTapped = false;
        bool pomocTapped = false;
        bool dlaAndroidTapped = false;
        bool dlaWindowsTapped = false;
        bool skanujPlikTapped = false;
        bool statTapped = false;
        bool wyslijTapped = false;
        /// <summary>
        /// This placeholder shows until the constructor replaces it; it becomes an empty string
        /// when the application service or its Version is missing, because of the ?. and ?? in the
        /// constructor.
        /// </summary>
        string wersjaProgramu = "?.?.?";
        private readonly IDatabaseService _database;
        private readonly INavigationService _navigation;
        private readonly IPopupProviderService _popupProvider;
        private readonly IPurchase _purchase;
        private readonly IFunctions _functions;

        /// <summary>
        /// Stores the injected services, sets the purchase tile's initial visibility from the
        /// global flag and reads the program version.
        /// </summary>
        public MainPageViewModel(
            INavigationService navigation,
            IDatabaseService database,
            IPopupProviderService popupProvider,
            IPurchase purchase,
            IFunctions functions)
        {
            _navigation = navigation;
            _database = database;
            _popupProvider = popupProvider;
            _purchase = purchase;
            _functions = functions;


            // The purchase tile is shown only while the full version is not owned.
            PelnaWersjaWidoczne = !StorageGlobal.PelnaWersja;
            WersjaProgramu = DependencyService.Get<IApplicationService>()?.Version ?? "";
        }

        /// <summary>
        /// Rereads the global full-version flag so the purchase tile matches its current value,
        /// subscribes the error message handler and hides the progress bar.
        /// </summary>
        public async void OnViewAppearing()
        {
            PelnaWersjaWidoczne = !StorageGlobal.PelnaWersja;
            #region MessagingCenter
            // The handler receives the error text as arg; if the user answers yes in the alert,
            // the text goes to the share service's error email, otherwise nothing happens.
            // Subscribing here and unsubscribing in OnViewDisappearing keeps the handler attached
            // only while the page is shown.
            MessagingCenter.Subscribe<object, string>(
               this,
               "HOCKEYAPP_ERROR",
               async (sender, arg) =>
               {
                   if (await Application.Current.MainPage.DisplayAlert("Ups...", AppResources.KomunikatUpsCosPoszloNieTak, AppResources.MessageTak, AppResources.MessageNie))
                   {
                       DependencyService.Get<IShareFileService>().SendEmailError(arg);
                   }
                   return;
               });
            #endregion

            ProgressBarIsVisible = false;
        }

        public async void OnViewDisappearing()
        {
            // Must use the same sender type, argument type and message name as the Subscribe call,
            // or the subscription is not removed.
            MessagingCenter.Unsubscribe<object, string>(this, "HOCKEYAPP_ERROR");
        }

        public string WersjaProgramu
        {
            get { return wersjaProgramu; }
            set
            {
                wersjaProgramu = value;
                RaisePropertyChanged(nameof(WersjaProgramu));
            }
        }

        public bool PelnaWersjaWidoczne
        {
            get { return pelnaWersjaWidoczne; }
            set { pelnaWersjaWidoczne = value; RaisePropertyChanged(nameof(PelnaWersjaWidoczne)); }
        }

        /// <summary>
        /// Each read of the property builds a new RelayCommand, so the guard state lives in the
        /// view-model fields rather than in the command. The flow asks for a file name, asks how
        /// data is entered, requests storage read permission, optionally picks and validates a
        /// file, inserts it into the database, then navigates or offers the full version.
        /// </summary>
        public RelayCommand<StackLayout> DodajPlikCommand
        {
            get { return new RelayCommand<StackLayout>(async (obj) =>
                {
                    // Returning here skips the try/finally, so the flag set by the running
                    // invocation stays set until that invocation finishes.
                    if (dodajPlikTapped)
                        return;
                    dodajPlikTapped = true;

                    ProgressBarText = String.Empty;
                    ProgressBarIsVisible = true;

                    try
                    {
                        _sounds.Click();

                        // Shrinks the tapped StackLayout to 98% and restores it; both steps are
                        // awaited, so the rest of the command starts only after the animation.
                        await obj.ScaleTo(0.98);
                        await obj.ScaleTo(1);

                        // Suggested name carries a timestamp formatted with the invariant culture,
                        // e.g. SelvaRio_05-03-2024_14-07-09.
                        string nazwaPliku = await _popupProvider.NazwaPliku($"SelvaRio_{DateTime.Now.ToString("dd-MM-yyyy_HH-mm-ss", System.Globalization.CultureInfo.InvariantCulture)}");
                        // A cancelled or empty name ends the command; finally still hides the
                        // progress bar and clears the flag.
                        if (String.IsNullOrEmpty(nazwaPliku))
                            return;

                        // The answer is compared below with "plik" and "recznie"; null or empty
                        // ends the command.
                        string wprowadzanieDanych = await _popupProvider.SposobWprowadzaniaDanych();
                        if (String.IsNullOrEmpty(wprowadzanieDanych))
                            return;

                        // Permission is requested only when not already granted, and the request's
                        // result is discarded, so the flow continues whatever the user chooses.
                        if (await Xamarin.Essentials.Permissions.CheckStatusAsync<Permissions.StorageRead>() != PermissionStatus.Granted)
                        {
                            _ = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.StorageRead>();
                        }
                        FileResult fileData = null;
                        // Only the "plik" choice opens the picker; "recznie" makes an empty list
                        // below, and a cancelled picker reaches the wrong-format alert.
                        if (wprowadzanieDanych == "plik")
                        {
                            fileData = await FilePicker.PickAsync();
                            // Spreadsheets are recognised only by ".xls" appearing anywhere in the
                            // file name, in any letter case, which also matches ".xlsx"; everything
                            // else is validated as text.
                            if (fileData != null && !fileData.FileName.ToLower().Contains(".xls") && !fileData.FileName.ToLower().Contains(".xlsx"))
                            {
                                // Read once: both checks look at the same bytes.
                                var dane = _functions.StreamToByteArray(await fileData.OpenReadAsync());
                                // If either check fails, the same unsupported-file alert is shown
                                // and the command ends before anything is stored.
                                if (!_functions.SprawdzCzyPlikTekstowy(dane))
                                {
                                    await Application.Current.MainPage.DisplayAlert(AppResources.MessageUwaga, AppResources.MessageNieobslugiwanyPlik, "OK");
                                    return;
                                }
                                if (!_functions.SprawdzPoprawnoscPliku(dane))
                                {
                                    await Application.Current.MainPage.DisplayAlert(AppResources.MessageUwaga, AppResources.MessageNieobslugiwanyPlik, "OK");
                                    return;
                                }
                            }
                        }
                        (bool DodanoPlik, int Duplikaty, bool Limit, Guid? IdPliku) result = (false, 0, false, null);
                        // Both branches give the database the name from the first popup. The
                        // returned tuple reports whether a file was added, a duplicate count, the
                        // Limit flag and the new file's id.
                        if (fileData != null)
                        {
                            // Spreadsheet files go through the platform Excel service into values
                            // stored under the chosen name; other files are stored as raw bytes
                            // with their original file name and full path.
                            if (fileData.FileName.ToLower().Contains(".xls") || fileData.FileName.ToLower().Contains(".xlsx"))
                            {
                                var xlsHandler = DependencyService.Get<IExcelService>();
                                // A null result from the Excel loader leaves result at its
                                // default, so nothing is added and no alert is shown.
                                var excelValues = xlsHandler.LadujDaneZExcela(_functions.StreamToByteArray(await fileData.OpenReadAsync()));
                                if (excelValues != null)
                                    result = _database.DodajNowyPlik(nazwaPliku, excelValues);
                            }
                            else
                                result = _database.DodajNowyPlik(nazwaPliku, _functions.StreamToByteArray(await fileData.OpenReadAsync()), fileData.FileName, fileData.FullPath);
                        }
                        else if (wprowadzanieDanych == "recznie")
                            result = _database.DodajNowyPlik(nazwaPliku, new List<string>());
                        else
                            await Application.Current.MainPage.DisplayAlert(AppResources.MessageUwaga, AppResources.MessageZlyFormatPliku, "OK");

                        // The new id becomes the global current file, which the scan, content and
                        // send commands use. Without the Limit flag, the files list opens with the
                        // new file marked as last added, and it jumps straight to the file's
                        // contents only when the entry method is "recznie".
                        if (result.DodanoPlik)
                        {
                            StorageGlobal.AktualnyPlik = result.IdPliku;
                            if (!result.Limit)
                                await _navigation.Navigate<PlikiPage>(new PlikiTransfer { Pliki = _database.PobierzNaglowkiWszystkichPlikow(), OstatnioDodanyPlik = result.IdPliku, PrzejdzDoZawartosciPliku = wprowadzanieDanych.Equals("recznie") });
                            else
                            {
                                // With the Limit flag set, the file has still been added and made
                                // current, and the user is asked whether to buy. On Yes the
                                // progress bar is hidden before the purchase flow starts, and
                                // after a successful purchase the tile visibility is recomputed
                                // from StorageGlobal.PelnaWersja.
                                if (await Application.Current.MainPage.DisplayAlert("", AppResources.MessageDodanoPlikLimit, AppResources.MessageTak, AppResources.MessageNie))
                                {
                                    ProgressBarIsVisible = false;
                                    bool pelnaWersjaZakupiona = await _purchase.BuyFullVersion();
                                    if (pelnaWersjaZakupiona)
                                        PelnaWersjaWidoczne = !StorageGlobal.PelnaWersja;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from the popups, picker, stream reading or database ends
                        // the command with no message; finally still resets the state.
                        return;
                    }
                    finally
                    {
                        // Runs on every exit, including the early returns above, so the bar is
                        // hidden and the command can be tapped again.
                        ProgressBarIsVisible = false;
                        dodajPlikTapped = false;
                    }
                });
            }
        }

        /// <summary>
        /// Opens the files list page, passing headers of every stored file, which are loaded from
        /// the database before navigation starts.
        /// </summary>
        public RelayCommand<StackLayout> WczytanePlikiCommand
        {
            get
            {
                return new RelayCommand<StackLayout>(async (obj) =>
                {
                    if (wczytapePlikiTapped)
                        return;
                    wczytapePlikiTapped = true;
                    ProgressBarText = String.Empty;
                    ProgressBarIsVisible = true;

                    try
                    {
                        _sounds.Click();

                        await obj.ScaleTo(0.98);
                        await obj.ScaleTo(1);

                        await _navigation.Navigate<PlikiPage>(_database.PobierzNaglowkiWszystkichPlikow());
                    }
                    catch
                    {
                        return;
                    }
                    finally
                    {
                        ProgressBarIsVisible = false;
                        wczytapePlikiTapped = false;
                    }
                });
            }
        }

        public RelayCommand<StackLayout> UstawieniaCommand
        {
            get
            {
                return new RelayCommand<StackLayout>(async (obj) =>
                {
                    if (ustawieniaTapped)
                        return;
                    ustawieniaTapped = true;
                    ProgressBarText = String.Empty;
                    ProgressBarIsVisible = true;
                    try
                    {
                        _sounds.Click();

                        await obj.ScaleTo(0.98);
                        await obj.ScaleTo(1);

                        // Navigates with no transfer object, as the navigation-only commands below
                        // also do.
                        await _navigation.Navigate<UstawieniaPage>(null);
                    }
                    catch
                    {
                        return;
                    }
                    finally
                    {
                        ProgressBarIsVisible = false;
                        ustawieniaTapped = false;
                    }
                });
            }
        }

        /// <summary>
        /// Calls the purchase flow only while StorageGlobal.PelnaWersja is false, and after a
        /// successful purchase recomputes the tile visibility from it. When the full version is
        /// already owned, a tap only plays the click and the animation.
        /// </summary>
        public RelayCommand<StackLayout> PelnaWersjaCommand
        {
            get
            {
                return new RelayCommand<StackLayout>(async (obj) =>
                {
                    ProgressBarText = String.Empty;

                    try
                    {
                        _sounds.Click();

                        await obj.ScaleTo(0.98);
                        await obj.ScaleTo(1);

                        if (!StorageGlobal.PelnaWersja)
                        {
                            bool pelnaWersjaZakupiona = await _purchase.BuyFullVersion();
                            if (pelnaWersjaZakupiona)
                                PelnaWersjaWidoczne = !StorageGlobal.PelnaWersja;
                        }
                    }
                    catch
                    {
                        return;
                    }
                    finally
                    {
                        ProgressBarIsVisible = false;
                        pelnaWersjaTapped = false;
                    }
                });
            }
        }

        public RelayCommand<StackLayout> PomocCommand
        {
            get
            {
                return new RelayCommand<StackLayout>(async (obj) =>
                {
                    if (pomocTapped)
                        return;
                    pomocTapped = true;
                    ProgressBarText = String.Empty;
                    ProgressBarIsVisible = true;
                    try
                    {
                        _sounds.Click();

                        await obj.ScaleTo(0.98);
                        await obj.ScaleTo(1);

                        await _navigation.Navigate<PomocPage>(null);
                    }
                    catch
                    {
                        return;
                    }
                    finally
                    {
                        ProgressBarIsVisible = false;
                        pomocTapped = false;
                    }
                });
            }
        }

        public RelayCommand<StackLayout> MagazynDlaAndroidCommand
        {
            get
            {
                return new RelayCommand<StackLayout>(async (obj) =>
                {
                    if (dlaAndroidTapped)
                        return;
                    dlaAndroidTapped = true;
                    ProgressBarText = String.Empty;
                    ProgressBarIsVisible = true;
                    try
                    {
                        _sounds.Click();

                        await obj.ScaleTo(0.98);
                        await obj.ScaleTo(1);

                        await _navigation.Navigate<SelvarioWarehouseReklamaPage>(null);
                    }
                    catch
                    {
                        return;
                    }
                    finally
                    {
                        ProgressBarIsVisible = false;
                        dlaAndroidTapped = false;
                    }
                });
            }
        }

        public RelayCommand<StackLayout> MagazynDlaWindowsCommand
        {
            get
            {
                return new RelayCommand<StackLayout>(async (obj) =>
                {
                    if (dlaWindowsTapped)
                        return;
                    dlaWindowsTapped = true;
                    ProgressBarText = String.Empty;
                    ProgressBarIsVisible = true;
                    try
                    {
                        _sounds.Click();

                        await obj.ScaleTo(0.98);
                        await obj.ScaleTo(1);

                        await _navigation.Navigate<MagazynowyDlaWindowsPage>(null);
                    }
                    catch
                    {
                        return;
                    }
                    finally
                    {
                        ProgressBarIsVisible = false;
                        dlaWindowsTapped = false;
                    }
                });
            }
        }

        /// <summary>
        /// Uses the dlaWindowsTapped flag shared with MagazynDlaWindowsCommand, so while either
        /// command runs, a tap on the other is also ignored.
        /// </summary>
        public RelayCommand<StackLayout> SelvarioScannerCommand
        {
            get
            {
                return new RelayCommand<StackLayout>(async (obj) =>
                {
                    if (dlaWindowsTapped)
                        return;
                    dlaWindowsTapped = true;
                    ProgressBarText = String.Empty;
                    ProgressBarIsVisible = true;
                    try
                    {
                        _sounds.Click();

                        await obj.ScaleTo(0.98);
                        await obj.ScaleTo(1);

                        await _navigation.Navigate<SelvarioScannerReklamaPage>(null);
                    }
                    catch
                    {
                        return;
                    }
                    finally
                    {
                        ProgressBarIsVisible = false;
                        dlaWindowsTapped = false;
                    }
                });
            }
        }

        public RelayCommand<StackLayout> SkanujPlikCommand
        {
            get
            {
                return new RelayCommand<StackLayout>(async (obj) =>
                {
                    if (skanujPlikTapped)
                        return;
                    skanujPlikTapped = true;

                    ProgressBarText = String.Empty;
                    ProgressBarIsVisible = true;

                    try
                    {
                        _sounds.Click();

                        await obj.ScaleTo(0.98);
                        await obj.ScaleTo(1);

                        // The pattern match succeeds only for a non-null Guid? and binds its
                        // value; Guid.Empty also counts as no current file, so both cases show the
                        // no-current-file alert.
                        if (StorageGlobal.AktualnyPlik is Guid idPliku && idPliku != Guid.Empty)
                        {
                            // StorageGlobal.SkanerSprzetowy picks the destination: false opens
                            // SkanerPage and true opens SkanowanieSkaneremPage, and each receives
                            // only the file id.
                            if (!StorageGlobal.SkanerSprzetowy)
                                await _navigation.Navigate<SkanerPage>(new SkanowanieZawrtosciPlikuTransfer 
                                { 
                                    IdPliku = idPliku
                                });
                            else
                                await _navigation.Navigate<SkanowanieSkaneremPage>(new SkanowanieZawrtosciPlikuTransfer
                                {
                                    IdPliku = idPliku
                                });
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(AppResources.MessageUwaga, AppResources.MessageBrakAktualnego, "OK");
                            return;
                        }

                    }
                    catch
                    {
                        return;
                    }
                    finally
                    {
                        ProgressBarIsVisible = false;
                        skanujPlikTapped = false;
                    }

                });
            }
        }

        public RelayCommand<StackLayout> StatPlikCommand
        {
            get
            {
                return new RelayCommand<StackLayout>(async (obj) =>
                {
                    if (statTapped)
                        return;
                    statTapped = true;

                    ProgressBarText = String.Empty;
                    ProgressBarIsVisible = true;

                    try
                    {
                        _sounds.Click();

                        await obj.ScaleTo(0.98);
                        await obj.ScaleTo(1);

                        // Only null is rejected here, so Guid.Empty passes on to the database
                        // call; the file's contents are loaded before navigation and passed along
                        // with its id.
                        if (StorageGlobal.AktualnyPlik != null)
                        {
                            await _navigation.Navigate<ZawartoscPlikuPage>(new ZawartoscPlikuTransfer
                            {
                                ZawartoscPliku = _database.PobierzZawartoscPliku(StorageGlobal.AktualnyPlik.Value),
                                IdPliku = StorageGlobal.AktualnyPlik.Value
                            });
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(AppResources.MessageUwaga, AppResources.MessageBrakAktualnego, "OK");
                            return;
                        }
                    }
                    catch
                    {
                        return;
                    }
                    finally
                    {
                        ProgressBarIsVisible = false;
                        statTapped = false;
                    }
                });
            }
        }

        /// <summary>
        /// Exports the current file. After the no-file check the user picks a send mode, and the
        /// Excel service generates a file and returns its path. The mode then decides whether to
        /// stop there, compose an email with the file attached, or open the share sheet.
        /// </summary>
        public RelayCommand<StackLayout> WyslijPlikCommand
        {
            get
            {
                return new RelayCommand<StackLayout>(async (obj) =>
                {
                    if (wyslijTapped)
                        return;
                    wyslijTapped = true;
                    ProgressBarText = String.Empty;
                    ProgressBarIsVisible = true;
                    try
                    {
                        _sounds.Click();

                        await obj.ScaleTo(0.98);
                        await obj.ScaleTo(1);

                        var plikDoEkport = StorageGlobal.AktualnyPlik;
                        if (plikDoEkport == null)
                        {
                            await Application.Current.MainPage.DisplayAlert(AppResources.MessageUwaga, AppResources.MessageBrakAktualnego, "OK");
                            return;
                        }

                        // A None answer ends the command before any file is generated.
                        var szczegolyWysylki = await _popupProvider.WyslijPlik();
                         if (szczegolyWysylki == WyslijPlik.None)
                            return;

                        var xlsHandler = DependencyService.Get<IExcelService>();
                        var udostepnijPlik = DependencyService.Get<IShareFileService>();

                        var path = String.Empty;

                        // The second argument is true only in DoPliku mode; the returned path
                        // feeds the email attachment or the share request.
                        if (plikDoEkport != null)
                            path = xlsHandler.GenerujPlik(plikDoEkport.Value, szczegolyWysylki == WyslijPlik.DoPliku);

                        // DoPliku mode stops after generation, and an empty path skips sending in
                        // every mode without an alert.
                        if (szczegolyWysylki != WyslijPlik.DoPliku && !String.IsNullOrEmpty(path))
                        {
                            if(szczegolyWysylki == WyslijPlik.Email)
                            {
                                // The name from the export data is offered to the mail popup, and
                                // ?. passes null when no export data is returned. A null answer,
                                // or one with Anuluj set, ends the command.
                                var daneDoEkspotu = _database.PobierzDaneDoEksportu(plikDoEkport.Value);
                                var szczegolyMaila = await _popupProvider.WyslijPlikMailem(daneDoEkspotu?.Nazwa);
                                if (szczegolyMaila == null || szczegolyMaila.Anuluj)
                                    return;
                                // Composes a message with the popup's subject, a single recipient,
                                // an empty body and the generated file as the only attachment.
                                await Xamarin.Essentials.Email.ComposeAsync(new EmailMessage
                                {
                                    Subject = szczegolyMaila.Temat,
                                    Body = String.Empty,
                                    To = new List<string> { szczegolyMaila.AdresEmail },
                                    Attachments =
                                    {
                                        new EmailAttachment(path)
                                    }
                                });
                            }
                            else if(szczegolyWysylki == WyslijPlik.Udostepnij)
                            {
                                // Opens the platform share sheet for the generated file with a
                                // fixed title.
                                var request = new ShareFileRequest
                                {
                                    Title = "Udostępnij do...",
                                    File = new ShareFile(path)
                                };
                                await Share.RequestAsync(request);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Exceptions from generation, email composition or sharing end the command
                        // with no message.
                        return;
                    }
                    finally
                    {
                        ProgressBarIsVisible = false;
                        wyslijTapped = false;
                    }
                });
            }
        }
    }
}
