/*
 * A Xamarin.Forms page with three tap handlers: one opens a web address in the browser, one sends
 * a help email with device details, and one navigates back.
 */
using System;
using GalaSoft.MvvmLight.Ioc;
using TicketScanner.Services.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TicketScanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MagazynowyDlaWindowsPage : ContentPage
    {
        public MagazynowyDlaWindowsPage()
        {
            InitializeComponent();
        }

        void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            Device.OpenUri(new Uri("http://" + AppResources.AdresSelvario));
        }

        void TapGestureRecognizer2_Tapped(object sender, System.EventArgs e)
        {
#pragma warning disable CS0618 // Type or member is obsolete
            var fileShareService = Xamarin.Forms.DependencyService.Get<Services.Platform.IShareFileService>();
            var deviceInfoSupported = Plugin.DeviceInfo.CrossDeviceInfo.IsSupported;
            var versioninfo = Xamarin.Forms.DependencyService.Get<Services.Platform.IApplicationService>();
            // Stays empty when the device info plugin reports no support, so the email is then
            // sent without device details.
            string infoDevice = string.Empty;
            if (deviceInfoSupported)
            {
                // If no application service is registered, versioninfo?.Version yields null, which
                // concatenates as empty text.
                infoDevice = "model: " + Plugin.DeviceInfo.CrossDeviceInfo.Current.Model + "\r\n" + "wersja systemu: " + Plugin.DeviceInfo.CrossDeviceInfo.Current.Version + "\r\n" + "wersja aplikacji: " + versioninfo?.Version;
            }
            fileShareService.SendEmailPomoc(infoDevice);
#pragma warning restore CS0618 // Type or member is obsolete

        }

        void TapGestureRecognizer3_Tapped(object sender, System.EventArgs e)
        {
            // The null-conditional call skips GoBack when the container returns no navigation
            // service.
            SimpleIoc.Default.GetInstance<INavigationService>()?.GoBack();
        }
    }
}
