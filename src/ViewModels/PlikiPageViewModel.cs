/*
 * Backs the file list page: it fills the Pliki collection and offers commands to delete a file,
 * open its contents, or scan it. On appearing, a PlikiTransfer left in the navigation service's
 * TranferObject takes priority over the database, and it can send the user straight on to the
 * contents of a newly added file. With no transfer object, it loads all file headers from the
 * database. Each long action shows ProgressBarIsVisible and hides it again in a finally block, so
 * the bar is cleared on early returns and on errors.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using TicketScanner.Models.DTO;
using TicketScanner.Services.Database;
using TicketScanner.Services.Navigation;
using TicketScanner.Storage;
using TicketScanner.Views;
using Xamarin.Forms;

namespace TicketScanner.ViewModels
{
    public class PlikiPageViewModel : BaseViewModel
    {

        #region Configuration

        /// <summary>
        /// Backing list for the page; null stands for no list at all, which differs from an empty
        /// one.
        /// </summary>
        private ObservableCollection<Plik> _pliki;

        /// <summary>
        /// Assigning replaces the whole collection and raises one change notification, so the bound
        /// list rebinds to the new instance.
        /// </summary>
        public ObservableCollection<Plik> Pliki { get => _pliki; set { _pliki = value; RaisePropertyChanged(nameof(Pliki)); } }

        private readonly IDatabaseService _database;
        private readonly INavigationService _navigation;

        #endregion Configuration

        public PlikiPageViewModel(INavigationService navigation, IDatabaseService database)
        {
            _navigation = navigation;
            _database = database;
        }

        /// <summary>
        /// Runs as async void, so callers cannot await it and nothing outside sees its exceptions;
        /// the finally block still hides the progress bar.
        /// </summary>
        public async void OnViewAppearing()
        {
            ProgressBarIsVisible = true;

            try
            {


            // A PlikiTransfer whose Pliki is null is neither used nor cleared, and Pliki keeps its
            // previous value.
            if (_navigation.TranferObject != null && _navigation.TranferObject is PlikiTransfer)
            {
                if (((PlikiTransfer)_navigation.TranferObject).Pliki != null)
                {
                    Pliki = new ObservableCollection<Plik>((_navigation.TranferObject as PlikiTransfer).Pliki);

                    // Goes straight to the contents page only when the transfer names the file
                    // just added and asks for the jump; the contents are read from the database by
                    // that id before navigating.
                    if (((PlikiTransfer)_navigation.TranferObject).OstatnioDodanyPlik != null && ((PlikiTransfer)_navigation.TranferObject).PrzejdzDoZawartosciPliku)
                    {
                        await _navigation.Navigate<ZawartoscPlikuPage>(new ZawartoscPlikuTransfer () { ZawartoscPliku = _database.PobierzZawartoscPliku(((PlikiTransfer)_navigation.TranferObject).OstatnioDodanyPlik.Value), IdPliku = ((PlikiTransfer)_navigation.TranferObject).OstatnioDodanyPlik.Value });
                    }

                    // Clearing consumes the transfer, so the next appearance of this page reloads
                    // from the database.
                    _navigation.TranferObject = null;
                }
            }
            else
            {
                // A null result from the database sets Pliki to null instead of an empty
                // collection.
                List<Plik> pliki = _database.PobierzNaglowkiWszystkichPlikow();

                if (pliki != null)
                {
                    Pliki = new ObservableCollection<Plik>(pliki);
                }
                else
                {
                    Pliki = null;
                }
            }

            }
            finally
            {
                ProgressBarIsVisible = false;
            }
        }

        /// <summary>
        /// Drops the list only when the navigation service reports a back move, so leaving for a
        /// child page keeps it in memory.
        /// </summary>
        public async void OnViewDisappearing()
        {
            if (_navigation.GoBackNow)
            {
                Pliki = null;
            }
        }

        #region Commands

        /// <summary>
        /// Each read of the property builds a new RelayCommand.
        /// </summary>
        public RelayCommand CofnijCommand => new RelayCommand(async () =>
        {
            _sounds.Click();

            await _navigation.GoBack();
        });

        public RelayCommand<Plik> UsunPlikCommand => new RelayCommand<Plik>(async (Plik plik) =>
        {
            try
            {
                _sounds.Click();

                ProgressBarIsVisible = true;

                // Returns before the confirmation dialog; the finally block still hides the
                // progress bar.
                if (plik == null)
                    return;

                if (await Application.Current.MainPage.DisplayAlert(AppResources.MessageUwaga, $"{AppResources.MessageUsunPlik} {plik.Nazwa}", AppResources.MessageTak, AppResources.MessageNie))
                {
                    // Clears the globally selected file if it is the one being deleted, so nothing
                    // keeps pointing at a removed id.
                    if (StorageGlobal.AktualnyPlik != null && StorageGlobal.AktualnyPlik.Equals(plik.Id))
                    {
                        StorageGlobal.AktualnyPlik = null;
                    }

                    // The item leaves the on-screen list only when the database reports that the
                    // delete worked; any exception is swallowed by the empty catch.
                    if (_database.UsunPlikZZawartoscia(plik.Id))
                    {
                        Pliki.Remove(plik);
                    }
                }
            }
            catch
            { }
            finally
            {
                ProgressBarIsVisible = false;
            }
        });

        public RelayCommand<Plik> SkanujPlikCommand => new RelayCommand<Plik>(async (Plik plik) =>
        {
            ProgressBarIsVisible = true;

            try
            {
                _sounds.Click();

                // Waits 100 ms after the click sound, before the null check and navigation.
                await Task.Delay(100);

                if (plik == null)
                    return;

                // StorageGlobal.SkanerSprzetowy picks the target page, the camera scanner or the
                // hardware scanner page; both get the same transfer carrying the file id.
                if (!StorageGlobal.SkanerSprzetowy)
                {
                    await _navigation.Navigate<SkanerPage>(new SkanowanieZawrtosciPlikuTransfer { IdPliku = plik.Id });
                }
                else
                {
                    await _navigation.Navigate<SkanowanieSkaneremPage>(new SkanowanieZawrtosciPlikuTransfer { IdPliku = plik.Id });
                }
            }
            catch (Exception ex)
            {
                return;
            }
            finally
            {
                ProgressBarIsVisible = false;
            }

        });

        public RelayCommand<ItemTappedEventArgs> ItemTappedCommand => new RelayCommand<ItemTappedEventArgs>(async (ItemTappedEventArgs args) =>
        {

            // Ignores taps with no args, no item, or an item that is not a Plik, before the
            // progress bar is shown.
            if (args == null)
                return;
            if (args.Item == null)
                return;
            if (!(args.Item is Plik))
                return;

            try
            {
                ProgressBarIsVisible = true;

                Plik plikItem = args.Item as Plik;

                // Reads the file contents synchronously by id and passes them with the id to the
                // contents page.
                await _navigation.Navigate<ZawartoscPlikuPage>(new ZawartoscPlikuTransfer { ZawartoscPliku = _database.PobierzZawartoscPliku(plikItem.Id), IdPliku = plikItem.Id });
            }
            catch
            { }
            finally
            {
                ProgressBarIsVisible = false;
            }

        });

        #endregion Commands
    }
}
