using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;

namespace TigerNutrition
{
    /// <summary>
    /// Bindable title, icon and busy state shared by the view models, and alerts that reach the
    /// user through the page on screen.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string _Title;
        public string Title
        {
            get { return _Title; }
            set
            {
                _Title = value;
                OnPropertyChanged("Title");
            }
        }

        private string _Icon;
        public string Icon
        {
            get { return _Icon; }
            set
            {
                _Icon = value;
                OnPropertyChanged("Icon");
            }
        }

        private bool _IsBusy;
        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                _IsBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Sends the "Exception" message, which the visible page shows as an alert with one OK
        /// button; as that button is the only choice, callback is told the user chose OK.
        /// </summary>
        protected void DisplayAlert(string title, string message = null, string cancel = "OK", Action<bool> callback = null)
        {
            MessagingCenter.Send<BaseViewModel, Tuple<string, string>>(this, "Exception", Tuple.Create(title, message));
            callback?.Invoke(true);
        }

        /// <summary>
        /// Gives each group the image file named after its title, without spaces, as the app's
        /// other images are named.
        /// </summary>
        protected void SetImageFiles<T>(IEnumerable<ObservableCollectionWithTitle<T>> groups)
        {
            foreach (var group in groups)
                group.ImageFile = group.Title.Replace(" ", "") + ".png";
        }
    }
}
