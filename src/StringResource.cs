/*
 * Pairs a fixed key with a changeable string value and raises PropertyChanged each time the value
 * is assigned, so bindings can refresh.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DravaRex
{
    public class StringResource : INotifyPropertyChanged
    {
        private string value;

        public StringResource(string key, string value)
        {
            Key = key; Value = value;
        }

        public string Key { get; }
        public string Value
        {
            get => value;
            set
            {
                // There is no equality check, so assigning the same text again still raises the
                // event.
                this.value = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When this is called from the Value setter, CallerMemberName supplies "Value".
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
