/*
 * Shows modal popups and hands back what the user entered. Every method follows one pattern: it
 * creates a TaskCompletionSource, schedules work on the main thread, pushes a popup page without
 * animation, awaits the page's GetValue, pops the page and completes the task with that value. The
 * caller gets the task at once and can await it from any thread, while the popup runs only once
 * the main thread reaches the queued work.
 */
using Rg.Plugins.Popup.Services;
using System.Threading.Tasks;
using TicketScanner.Models;
using TicketScanner.Models.DTO;
using TicketScanner.Models.Enums;
using TicketScanner.Views.Popups;
using Xamarin.Forms;

namespace TicketScanner.Services.Popup
{
	public class PopupProviderService : IPopupProviderService
	{
		/// <summary>
		/// The file name is passed to the page. The task completes only after the popup has been
		/// popped, so callers resume with the popup already gone.
		/// </summary>
		public Task<WyslijPlikNaMaila> WyslijPlikMailem(string plik)
		{
			TaskCompletionSource<WyslijPlikNaMaila> tcs = new TaskCompletionSource<WyslijPlikNaMaila>();
			Device.BeginInvokeOnMainThread(async () =>
			{
				var page = new WyslijNaEmailPopupPage(plik);
				var pn = PopupNavigation.Instance;
				await pn.PushAsync(page, false);
				WyslijPlikNaMaila result = await page.GetValue();
				await pn.PopAsync(false);
				// If GetValue or a popup call throws inside this async lambda, SetResult is not
				// reached and the returned task stays pending.
				tcs.SetResult(result);
			});
			return tcs.Task;
		}

		public Task<WyslijPlik> WyslijPlik()
		{
			TaskCompletionSource<WyslijPlik> tcs = new TaskCompletionSource<WyslijPlik>();
			Device.BeginInvokeOnMainThread(async () =>
			{
				var page = new WyslijPlikPopupPage();
				var pn = PopupNavigation.Instance;
				await pn.PushAsync(page, false);
				WyslijPlik result = await page.GetValue();
				await pn.PopAsync(false);
				tcs.SetResult(result);
			});
			return tcs.Task;
		}

		public Task<string> KluczLicencji()
		{
			TaskCompletionSource<string> tcs = new TaskCompletionSource<string>();
			Device.BeginInvokeOnMainThread(async () =>
			{
				var page = new KluczLicencjiPopupPage();
				var pn = PopupNavigation.Instance;
				await pn.PushAsync(page, false);
				string result = await page.GetValue();
				await pn.PopAsync(false);
				tcs.SetResult(result);
			});
			return tcs.Task;
		}

		/// <summary>
		/// bezNastepne is only passed to the page constructor; nothing else here reads it.
		/// </summary>
		public Task<ReczneWprowadzanieKodu> ReczneWprowadzanieKodow(bool bezNastepne = false)
		{
			TaskCompletionSource<ReczneWprowadzanieKodu> tcs = new TaskCompletionSource<ReczneWprowadzanieKodu>();
			Device.BeginInvokeOnMainThread(async () =>
			{
				var page = new ReczneWprowadzanieKodowKreskowychPopupPage(bezNastepne);
				var pn = PopupNavigation.Instance;
				await pn.PushAsync(page, false);
				ReczneWprowadzanieKodu result = await page.GetValue();
				await pn.PopAsync(false);
				tcs.SetResult(result);
			});
			return tcs.Task;
		}

		public Task<string> SposobWprowadzaniaDanych()
		{
			TaskCompletionSource<string> tcs = new TaskCompletionSource<string>();
			Device.BeginInvokeOnMainThread(async () =>
			{
				var page = new SposobWprowadzaniaDanychPopupPage();
				var pn = PopupNavigation.Instance;
				await pn.PushAsync(page, false);
				string result = await page.GetValue();
				await pn.PopAsync(false);
				tcs.SetResult(result);
			});
			return tcs.Task;
		}

		/// <summary>
		/// The page's string is returned unchanged; the view model switches on it and treats
		/// anything but its scanner value as manual entry.
		/// </summary>
		public Task<string> SposobWprowadzaniaKodow()
		{
			TaskCompletionSource<string> tcs = new TaskCompletionSource<string>();
			Device.BeginInvokeOnMainThread(async () =>
			{
				var page = new SposobWprowadzaniaKodowPopupPage();
				var pn = PopupNavigation.Instance;
				await pn.PushAsync(page, false);
				string result = await page.GetValue();
				await pn.PopAsync(false);
				tcs.SetResult(result);
			});
			return tcs.Task;
		}

		/// <summary>
		/// kod defaults to an empty string and is given to the page as its starting value; the
		/// page's string comes back unchanged.
		/// </summary>
		public Task<string> EdycjaKoduKreskowego(string kod = "")
		{
			TaskCompletionSource<string> tcs = new TaskCompletionSource<string>();
			Device.BeginInvokeOnMainThread(async () =>
			{
				var page = new KodKreskowyPopupPage(kod);
				var pn = PopupNavigation.Instance;
				await pn.PushAsync(page, false);
				string result = await page.GetValue();
				await pn.PopAsync(false);
				tcs.SetResult(result);
			});
			return tcs.Task;
		}

		public Task<string> NazwaPliku(string nazwa = "")
		{
			TaskCompletionSource<string> tcs = new TaskCompletionSource<string>();
			Device.BeginInvokeOnMainThread(async () =>
			{
				var page = new NazwaPlikuPopupPage(nazwa);
				var pn = PopupNavigation.Instance;
				await pn.PushAsync(page, false);
				string result = await page.GetValue();
				await pn.PopAsync(false);
				tcs.SetResult(result);
			});
			return tcs.Task;
		}
	}
}
