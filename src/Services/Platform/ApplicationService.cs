/*
 * Reports the app version as the first three parts of the assembly version (major.minor.build) and
 * is registered for DependencyService.
 */
using TicketScanner.Services.Platform;

[assembly: Xamarin.Forms.Dependency(typeof(ApplicationService))]
namespace TicketScanner.Services.Platform
{
    public class ApplicationService : IApplicationService
    {
        public string Version => typeof(ApplicationService).Assembly.GetName().Version.ToString(3);
    }
}
