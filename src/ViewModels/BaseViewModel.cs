/*
 * Base for every view model here. At construction it takes the message, navigation and persistence
 * services from DependencyService and copies App.Profile into Profile. Properties raise
 * PropertyChanged through SetProperty only when the value actually changes.
 */
using EVTANEX.Models;
using EVTANEX.Services;
using EVTANEX.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Auth;
using Xamarin.Forms;

namespace EVTANEX.ViewModels
{
    abstract class BaseViewModel : INotifyPropertyChanged
    {
        protected readonly IMessage _messageService;
        protected readonly EVTANEX.Services.INavigation _navigationService;
        protected readonly IPersistance _persistanceService;        

        private bool isBusy;
        public bool IsBusy
        {
            get => isBusy;
            set => SetProperty(ref isBusy, value);
        }

        private Participante profile;
        public Participante Profile
        {
            get => profile;
            set => SetProperty(ref profile, value);
        }

        public BaseViewModel()
        {
            _messageService = DependencyService.Get<IMessage>();
            _navigationService = DependencyService.Get<EVTANEX.Services.INavigation>();
            _persistanceService = DependencyService.Get<IPersistance>();
            Profile = App.Profile;
        }

        /// <summary>
        /// When the default equality comparer finds the old and new values equal, this returns
        /// false and skips both the callback and the notification. Otherwise it stores the value,
        /// runs onChanged before Notify, and returns true. CallerMemberName fills in the calling
        /// property's name.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value,
            [CallerMemberName] string propertyName = "",
            Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            Notify(propertyName);
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void Notify(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
