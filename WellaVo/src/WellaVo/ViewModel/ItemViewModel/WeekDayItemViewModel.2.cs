/*
 * Wraps one weekday trading model for data binding. Reads and writes go straight to the shared
 * Model instance. Setting IsEnabled raises OnItemChanged and then PropertyChanged, so code that
 * listens to either event sees the model already updated.
 */
using WellaVo.Model;
using System;
using System.ComponentModel;

namespace WellaVo.ViewModel.ItemViewModel
{
    public class WeekDayItemViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        public readonly WeekDayTradingModel Model;

        public WeekDayItemViewModel(WeekDayTradingModel model)
        {
            this.Model = model;
        }

        public event Action OnItemChanged;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public bool IsEnabled
        {
            get { return this.Model.IsEnabled; }
            // Both events fire on every assignment, even when the value is unchanged.
            set
            {
                this.Model.IsEnabled = value;
                if (OnItemChanged is not null)
                    OnItemChanged();
                OnPropertyChanged("IsEnabled");
            }
        }

        public string Name { get { return this.Model.Name; } }

        /// <summary>
        /// Copying the delegate to a local means a handler removed by another thread between the
        /// null check and the call cannot cause a null invocation.
        /// </summary>
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler is not null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
