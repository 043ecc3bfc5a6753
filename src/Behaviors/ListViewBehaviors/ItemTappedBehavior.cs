/*
 * Turns a ListView's ItemTapped event into a call on a bindable ICommand. On attach it subscribes
 * to the list's tap and binding-context events and copies the list's BindingContext, so a Command
 * binding resolves against the list's view model. On detach it unsubscribes both handlers.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace TicketScanner.Behaviors.ListViewBehaviors
{
    /// <summary>
    /// Uruchamia komendę po dotknięciu wiersza listy; PassEventArgs - przekazuje ItemTappedEventArgs zamiast elementu
    /// </summary>
    public class ItemTappedBehavior : Behavior<ListView>
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ItemTappedBehavior));
        public static readonly BindableProperty PassEventArgsProperty = BindableProperty.Create(nameof(PassEventArgs), typeof(bool), typeof(ItemTappedBehavior), false);

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public bool PassEventArgs { get => (bool)GetValue(PassEventArgsProperty); set => SetValue(PassEventArgsProperty, value); }

        protected override void OnAttachedTo(ListView bindable)
        {
            base.OnAttachedTo(bindable);
            // A behavior does not inherit its host's binding context, so it is copied here and
            // again on every change; without it a Command binding would have no source.
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += ListView_BindingContextChanged;
            bindable.ItemTapped += ListView_ItemTapped;
        }

        protected override void OnDetachingFrom(ListView bindable)
        {
            bindable.BindingContextChanged -= ListView_BindingContextChanged;
            bindable.ItemTapped -= ListView_ItemTapped;
            base.OnDetachingFrom(bindable);
        }

        void ListView_BindingContextChanged(object sender, System.EventArgs e)
        {
            BindingContext = ((ListView)sender).BindingContext;
        }

        void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // With PassEventArgs false the command gets the tapped row's data item; with true it
            // gets the whole ItemTappedEventArgs.
            object parametr = PassEventArgs ? e : e.Item;
            // A null Command, or one whose CanExecute returns false, leaves the tap unhandled.
            if (Command?.CanExecute(parametr) == true)
                Command.Execute(parametr);
        }
    }
}
