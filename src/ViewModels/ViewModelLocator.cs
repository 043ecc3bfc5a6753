/*
 * Registers services and view models in MvvmLight's SimpleIoc container when constructed, and
 * exposes each view model through a property that resolves it from that container. SimpleIoc
 * builds each type on first request, filling constructor parameters from these registrations. It
 * then returns that same instance on later requests, so view models keep their state between page
 * visits.
 */
using TicketScanner.Services.Database;
using TicketScanner.Services.Helpers;
using TicketScanner.Services.InAppPurchase;
using TicketScanner.Services.Navigation;
using TicketScanner.Services.Platform;
using TicketScanner.Services.Popup;
using GalaSoft.MvvmLight.Ioc;
using Xamarin.Forms;

namespace TicketScanner.ViewModels
{
    public class ViewModelLocator
    {
        public ViewModelLocator()
        {
            SimpleIoc.Default.Register<INavigationService, NavigationService>();
            SimpleIoc.Default.Register<IPopupProviderService, PopupProviderService>();
            // The database service is built by a factory that takes its file service and
            // IFunctions from Xamarin's DependencyService, not from the IFunctions registration
            // below.
            SimpleIoc.Default.Register<IDatabaseService>(() => new DatabaseService(DependencyService.Get<IFileService>(), DependencyService.Get<IFunctions>()));
            SimpleIoc.Default.Register<IPurchase, Purchase>();
            SimpleIoc.Default.Register<IFunctions, Funtions>();
            SimpleIoc.Default.Register<MainPageViewModel>();
            SimpleIoc.Default.Register<PlikiPageViewModel>();
            SimpleIoc.Default.Register<ZawartoscPlikuViewModel>();
            SimpleIoc.Default.Register<SkanerViewModel>();
            SimpleIoc.Default.Register<UstawieniaViewModel>();
            SimpleIoc.Default.Register<SkanowanieSkaneremViewModel>();
        }

        public MainPageViewModel Main => SimpleIoc.Default.GetInstance<MainPageViewModel>();
        public PlikiPageViewModel Pliki => SimpleIoc.Default.GetInstance<PlikiPageViewModel>();
        public ZawartoscPlikuViewModel ZawartoscPliku => SimpleIoc.Default.GetInstance<ZawartoscPlikuViewModel>();
        public SkanerViewModel Skaner => SimpleIoc.Default.GetInstance<SkanerViewModel>();
        public UstawieniaViewModel Ustawienia => SimpleIoc.Default.GetInstance<UstawieniaViewModel>();
        public SkanowanieSkaneremViewModel SkanowanieSkanerem => SimpleIoc.Default.GetInstance<SkanowanieSkaneremViewModel>();
    }
}
