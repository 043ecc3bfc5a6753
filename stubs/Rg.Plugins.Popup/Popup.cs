// Stand-in for Rg.Plugins.Popup (not served): a popup page and the stack of popups shown over the
// current page. The host's screen shows the top popup first.
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        /// <summary>
        /// A tap beside the popup; true closes it.
        /// </summary>
        protected virtual bool OnBackgroundClicked() => true;

        public bool SendBackgroundClick() => OnBackgroundClicked();
    }
}

namespace Rg.Plugins.Popup.Services
{
    using Rg.Plugins.Popup.Pages;

    public class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();

        readonly List<PopupPage> stos = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack => stos;

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            page.Parent = Application.Current;
            stos.Add(page);
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            if (stos.Count > 0)
                stos.RemoveAt(stos.Count - 1);
            return Task.CompletedTask;
        }

        public void Clear() => stos.Clear();
    }
}
