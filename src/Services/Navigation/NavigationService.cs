/*
 * Shares navigation state between view models: Navigate<T> and GoBack first store the transfer
 * object and set GoBackNow, then push a new T built by its parameterless constructor or pop the
 * top page.
 */
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TicketScanner.Services.Navigation
{
	public class NavigationService : INavigationService
	{
		public bool GoBackNow { get; set; }
		public object TranferObject { get; set; }
		public INavigation Navigation { get; set; }
		public string OstatniaStrona => Navigation?.NavigationStack?.LastOrDefault()?.ToString();
		/// <summary>
		/// This is the second page from the top of the stack, or null when the stack has fewer than
		/// two pages.
		/// </summary>
		public string PrzedOstatniaStrona => Navigation?.NavigationStack?.Reverse()?.Skip(1)?.FirstOrDefault()?.ToString();


		public async Task Navigate<T>(object tranferObject = null)
		{
			GoBackNow = false;
			TranferObject = tranferObject;


			Page page = System.Activator.CreateInstance(typeof(T)) as Page;
			await Navigation?.PushAsync(page);
		}

		public async Task GoBack(object tranferObject = null)
		{
			GoBackNow = true;
			TranferObject = tranferObject;
			await Navigation?.PopAsync();
		}
	}
}
