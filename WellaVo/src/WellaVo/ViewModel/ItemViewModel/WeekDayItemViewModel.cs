/*
 * Wraps a WeekDayTradingModel so a view can bind to its enabled flag and name, reading and writing
 * straight through to that model. Setting IsEnabled updates the model, then raises OnItemChanged,
 * then PropertyChanged.
 */
using WellaVo.Model;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WellaVo.ViewModel.ItemViewModel
{
    public class WeekDayItemViewModel : INotifyPropertyChanged
    {
        public readonly WeekDayTradingModel Model;

        public WeekDayItemViewModel(WeekDayTradingModel model)
        {
            this.Model = model;
        }

        /// <summary>
        /// A day of its own model, shown with the given short label (for example "MO").
        /// </summary>
        public WeekDayItemViewModel(DayOfWeek day, string shortName, bool enabled)
            : this(new WeekDayTradingModel { DayOfWeek = day, IsEnabled = enabled })
        {
            // ShortName is set only by this constructor; the model-only constructor leaves it
            // null.
            this.ShortName = shortName;
        }

        public string ShortName { get; }


        public bool IsEnabled
        {
            get
            { return this.Model.IsEnabled; }
            set
            {
                this.Model.IsEnabled = value;
                // Both events fire on every assignment, even when the value is unchanged.
                OnItemChanged?.Invoke();
                this.OnPropertyChanged("IsEnabled");
            }
        }

        public string Name
        {
            // Name raises no change notification here.
            get { return this.Model.Name; }
        }

        public event Action OnItemChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

}
