using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace JaldeVia.Test.Models
{
    /// <summary>
    /// Change notification for bindable models; the same helpers as ViewModelBase without its
    /// error, loading and common-info state.
    /// </summary>
    public abstract class ModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Equal values raise no notice and return false.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;

            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
