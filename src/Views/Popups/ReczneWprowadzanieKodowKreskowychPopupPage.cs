/*
 * Extends the text popup to return a ReczneWprowadzanieKodu instead of a string, with an optional
 * extra button for entering codes one after another.
 */
using System.Threading.Tasks;
using TicketScanner.Models.DTO;

namespace TicketScanner.Views.Popups
{
    /// <summary>
    /// Ręczne wprowadzanie kodu. Kontynuj: "Następny" - wprowadzam dalej; bez przycisku "Następny" (bezNastepne)
    /// zatwierdzenie oznacza przyjęcie kodu. Anulowanie zwraca null.
    /// </summary>
    public class ReczneWprowadzanieKodowKreskowychPopupPage : PopupZPolem
    {
        private readonly TaskCompletionSource<ReczneWprowadzanieKodu> tcs = new TaskCompletionSource<ReczneWprowadzanieKodu>();
        private readonly bool bezNastepne;

        /// <summary>
        /// Hides the base GetValue; callers must use this typed task, because the overridden Zwroc
        /// and Anuluj never complete the base one.
        /// </summary>
        public new Task<ReczneWprowadzanieKodu> GetValue() => tcs.Task;

        public ReczneWprowadzanieKodowKreskowychPopupPage(bool bezNastepne) : base(AppResources.LabelWprowadzKodKreskowy, string.Empty)
        {
            this.bezNastepne = bezNastepne;
            if (!bezNastepne)
            {
                // Inserting at 0 moves confirm to index 1, which is relabelled; cancel moves to
                // index 2.
                Przyciski.Children.Insert(0, Przycisk(AppResources.LableNastepny, () => Zatwierdz(true)));
                ((Xamarin.Forms.Button)Przyciski.Children[1]).Text = AppResources.LabelZapiszZamknij;
            }
        }

        /// <summary>
        /// With the extra button, it gives Kontynuj true, while save-and-close or Enter give false;
        /// without it every confirm gives true.
        /// </summary>
        protected override void Zwroc(string tekst, bool nastepny) =>
            tcs.TrySetResult(new ReczneWprowadzanieKodu { KodKreskowy = tekst, Kontynuj = nastepny || bezNastepne });

        protected override void Anuluj() => tcs.TrySetResult(null);
    }
}
