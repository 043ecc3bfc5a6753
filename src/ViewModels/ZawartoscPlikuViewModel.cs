/*
 * View model for the page that lists the entries of one stored file. On appearing it takes the
 * file id and entries from a transfer object, or it reloads from the database when OstatniaStrona
 * names a scanner page. The id is kept in a field and in StorageGlobal.AktualnyPlik, and every
 * command works on that field. Commands delete or edit single entries, add codes by scanner page
 * or by manual popup under a 30-entry limit without the full version, open scanning, and export
 * the file to save, mail or share.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using TicketScanner.Models;
using TicketScanner.Models.DTO;
using TicketScanner.Models.DTO.Eksport;
using TicketScanner.Services.Database;
using TicketScanner.Services.InAppPurchase;
using TicketScanner.Services.Navigation;
using TicketScanner.Services.Platform;
using TicketScanner.Services.Popup;
using TicketScanner.Views;
using TicketScanner.Storage;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TicketScanner.ViewModels
{
	public class ZawartoscPlikuViewModel : BaseViewModel
	{
		#region Zmienne

		private ObservableCollection<DaneZPliku> zawartoscPliku;
		/// <summary>
		/// Set only from a transfer object in OnViewAppearing; it stays Guid.Empty until then.
		/// </summary>
		private Guid idAktualnegoPliku;
		/// <summary>
		/// These flags block a second tap while the matching command is still running; each one is
		/// reset in its command's finally.
		/// </summary>
		private bool skanujTapped;
		private bool zapiszTapped;
		private bool mailTapped;
		private bool cloudTapped;

		private readonly IDatabaseService _database;
		private readonly INavigationService _navigation;
		private readonly IPopupProviderService _popupProvider;
		private readonly IPurchase _purchase;

		#endregion

		#region Pola
		public ObservableCollection<DaneZPliku> ZawartoscPliku
		{
			get => zawartoscPliku;
			set
			{
				zawartoscPliku = value;
				RaisePropertyChanged(nameof(ZawartoscPliku));
			}
		}
		#endregion

		#region Konstruktor
		public ZawartoscPlikuViewModel(INavigationService navigation,
																IDatabaseService database,
																IPopupProviderService popupProvider,
																IPurchase purchase)
		{
			_navigation = navigation;
			_database = database;
			_popupProvider = popupProvider;
			_purchase = purchase;
		}
		#endregion

		#region Metody

		/// <summary>
		/// async void means callers cannot await it, and the progress bar is cleared in finally as
		/// soon as the synchronous body ends.
		/// </summary>
		public async void OnViewAppearing()
		{
			ProgressBarIsVisible = true;
			try
			{
				// The transfer object is cleared after use, so a later appearing does not apply it
				// again.
				if (_navigation.TranferObject is ZawartoscPlikuTransfer transfer)
				{
					idAktualnegoPliku = transfer.IdPliku;
					StorageGlobal.AktualnyPlik = idAktualnegoPliku;
					ZawartoscPliku = new ObservableCollection<DaneZPliku>(transfer.ZawartoscPliku);
					_navigation.TranferObject = null;
				}
				else if (_navigation.OstatniaStrona.Equals("TicketScanner.Views.SkanerPage") || _navigation.OstatniaStrona.Equals("TicketScanner.Views.SkanowanieSkaneremPage"))
				{
					ZawartoscPliku = new ObservableCollection<DaneZPliku>(_database.PobierzZawartoscPliku(idAktualnegoPliku));
					_navigation.TranferObject = null;
				}
			}
			finally
			{
				ProgressBarIsVisible = false;
			}
		}

		public async void OnViewDisappearing()
		{
			// Only a disappearance caused by GoBack drops the list; pushing a scanner page keeps
			// it for when the user returns.
			if (_navigation.GoBackNow)
			{
				ZawartoscPliku = null;
			}
		}

		#endregion

		#region Komendy

		public RelayCommand CofnijCommand => new RelayCommand(async () =>
		{
			_sounds.Click();
			await _navigation.GoBack();
		});

		public RelayCommand<DaneZPliku> UsunCommand => new RelayCommand<DaneZPliku>(async (dane) =>
		{
			_sounds.Click();

			if (dane == null)
				return;

			try
			{
				// The row leaves the list only if the database reports that the delete succeeded;
				// any exception is swallowed.
				if (_database.UsunWpisZPlikiu(dane.Id))
				{
					ZawartoscPliku.Remove(dane);
				}
			}
			catch
			{

			}

		});

		public RelayCommand<DaneZPliku> EdycjaCommand => new RelayCommand<DaneZPliku>((async (dane) =>
		{
			_sounds.Click();

			if (dane == null)
				return;

			try
			{
				var nowyKod = await _popupProvider.EdycjaKoduKreskowego(dane.KodKreskowy);
				if (!string.IsNullOrEmpty(nowyKod))
				{
					// After a successful edit the entry shows the new code as not scanned, with no
					// scan date and its flag set to false.
					if (_database.EdycjaWpisu(dane.Id, nowyKod))
					{
						dane.KodKreskowy_DTO = nowyKod;
						dane.DataZeskanowania_DTO = null;
						dane.Zeskanowano_DTO = false;
					}
				}
			}
			catch
			{

			}
		}));

		public RelayCommand DodajCommand => new RelayCommand(async () =>
		{
			try
			{
				_sounds.Click();

				//ogranicznik wersji Free
				if (ZawartoscPliku?.Count >= 30 && StorageGlobal.PelnaWersja == false)
				{
					bool answer = await App.Current.MainPage.DisplayAlert("", AppResources.MessageOsignietoLimitWersjiFree, AppResources.MessageTak, AppResources.MessageNie);
					if (answer)
						await _purchase.BuyFullVersion();
					else
						return;
				}

				var rodzajWprowadzaniaKodow = await _popupProvider.SposobWprowadzaniaKodow();
				switch (rodzajWprowadzaniaKodow)
				{
					case "skaner":
						ProgressBarIsVisible = true;
						await Task.Delay(50);
						//Przechodzimy do strony skanera.
						if (StorageGlobal.SkanerSprzetowy == false)
						{
							await _navigation.Navigate<SkanerPage>(new DodawaniaKodowPrzezSkanerTransfer() { IdPliku = idAktualnegoPliku });
						}
						else
						{
							await _navigation.Navigate<SkanowanieSkaneremPage>(new DodawaniaKodowPrzezSkanerTransfer() { IdPliku = idAktualnegoPliku });
						}
						break;

					case "recznie":
					// Any other answer, including null from the popup, falls through to manual
					// entry.
					default:

						//Pokazanie popupa do wprowadzania kodu.
						var kod = await _popupProvider.ReczneWprowadzanieKodow();

						if (kod != null)
						{
							_database.DodajWpisDoPliku(idAktualnegoPliku, kod.KodKreskowy);
							// Each pass compares IloscKodow(...).Item2 with 30. For example, if it
							// is 30 and the full version is off, the prompt appears before the
							// next popup, and declining ends the loop.
							while (kod.Kontynuj == true)
							{
								//ogranicznik wersji Free
								int? ilosc = _database.IloscKodow(idAktualnegoPliku).Item2;
								if (ilosc >= 30 && StorageGlobal.PelnaWersja == false)
								{
									bool answer = await App.Current.MainPage.DisplayAlert("", AppResources.MessageOsignietoLimitWersjiFree, AppResources.MessageTak, AppResources.MessageNie);
									if (answer)
										await _purchase.BuyFullVersion();
									else
										break;
								}

								kod = await _popupProvider.ReczneWprowadzanieKodow();
								// Leaving the loop still reloads the list below, so the codes added
								// in it are shown.
								if (kod == null)
									break;
								_database.DodajWpisDoPliku(idAktualnegoPliku, kod.KodKreskowy);
							}

							// The list is rebuilt from the database rather than appended to, so it
							// matches what was stored; a null result keeps the old list.
							var lista = _database.PobierzZawartoscPliku(idAktualnegoPliku);
							if (lista != null)
								ZawartoscPliku = new ObservableCollection<DaneZPliku>(lista);
						}
						break;
				}

			}
			catch (Exception)
			{

			}
		});

		public RelayCommand<StackLayout> SkanujCommand => new RelayCommand<StackLayout>(async (obj) =>
		{
			if (skanujTapped)
				return;

			skanujTapped = true;
			ProgressBarText = string.Empty;
			ProgressBarIsVisible = true;
			try
			{
				_sounds.Click();
				// If the layout is null this call throws, and the catch ends the command without
				// navigating.
				await obj.ScaleTo(0.98, 30);
				await obj.ScaleTo(1, 30);

				//Przechodzimy do strony skanera.
				if (StorageGlobal.SkanerSprzetowy == false)
				{
					await _navigation.Navigate<SkanerPage>(new SkanowanieZawrtosciPlikuTransfer() { IdPliku = idAktualnegoPliku });
				}
				else
				{
					await _navigation.Navigate<SkanowanieSkaneremPage>(new SkanowanieZawrtosciPlikuTransfer() { IdPliku = idAktualnegoPliku });
				}
			}
			catch
			{

			}
			finally
			{
				ProgressBarIsVisible = false;
				skanujTapped = false;
			}

		});

		public RelayCommand<StackLayout> ZapiszCommand => new RelayCommand<StackLayout>(async (obj) =>
		{
			if (zapiszTapped)
				return;

			zapiszTapped = true;
			ProgressBarText = string.Empty;
			ProgressBarIsVisible = true;
			try
			{
				_sounds.Click();
				await obj.ScaleTo(0.98, 30);
				await obj.ScaleTo(1, 30);

				var excelService = DependencyService.Get<IExcelService>();
				// Only this command passes true as the second argument; the mail and share
				// commands pass false and then use the returned path.
				excelService.GenerujPlik(idAktualnegoPliku, true);
			}
			catch
			{

			}
			finally
			{
				ProgressBarIsVisible = false;
				zapiszTapped = false;
			}
		});

		public RelayCommand<StackLayout> MailCommand => new RelayCommand<StackLayout>(async (obj) =>
		{
			if (mailTapped)
				return;

			mailTapped = true;
			ProgressBarText = string.Empty;
			ProgressBarIsVisible = true;
			try
			{
				_sounds.Click();
				await obj.ScaleTo(0.98, 30);
				await obj.ScaleTo(1, 30);

				var excelService = DependencyService.Get<IExcelService>();
				var fileShareService = DependencyService.Get<IShareFileService>();

				var path = excelService.GenerujPlik(idAktualnegoPliku, false);

				// An empty path from GenerujPlik ends the command, and finally still hides the
				// progress bar and clears the flag.
				if (string.IsNullOrEmpty(path))
					return;

				Models.DTO.Eksport.Plik daneTransferPliku = _database.PobierzDaneDoEksportu(idAktualnegoPliku);

				var result = await _popupProvider.WyslijPlikMailem(daneTransferPliku?.Nazwa);
				// The mail is sent only when the popup returned a result that was not cancelled
				// and has an address.
				if (result != null && result.Anuluj == false && !string.IsNullOrEmpty(result.AdresEmail))
					fileShareService.SendEmail(path, result.AdresEmail, result.Temat);
			}
			catch
			{

			}
			finally
			{
				ProgressBarIsVisible = false;
				mailTapped = false;
			}
		});

		public RelayCommand<StackLayout> CloudCommand => new RelayCommand<StackLayout>(async (obj) =>
		{
			if (cloudTapped)
				return;

			cloudTapped = true;
			ProgressBarText = string.Empty;
			ProgressBarIsVisible = true;
			try
			{
				_sounds.Click();
				await obj.ScaleTo(0.98, 30);
				await obj.ScaleTo(1, 30);

				var excelService = DependencyService.Get<IExcelService>();
				var fileShareService = DependencyService.Get<IShareFileService>();

				var path = excelService.GenerujPlik(idAktualnegoPliku, false);

				if (string.IsNullOrEmpty(path))
					return;

				var shareFileRequest = new ShareFileRequest
				{
					Title = "Udostępnij do...",
					File = new ShareFile(path)
				};

				// Hands the generated file to the platform share sheet.
				await Share.RequestAsync(shareFileRequest);

			}
			catch
			{

			}
			finally
			{
				ProgressBarIsVisible = false;
				cloudTapped = false;
			}
		});
		#endregion
	}
}
