/*
 * Shared base for models that notify bound views; derived setters call OnPropertyChanged, which
 * raises PropertyChanged only when something has subscribed.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TicketScanner.Models.Abstract
{
    /// <summary>
    /// Baza modeli, których zmiany widać na ekranie
    /// </summary>
    public abstract class ModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string nazwa = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nazwa));
        }
    }
}
