/*
 * Exposes one command that opens the event's website in the device browser through Device.OpenUri.
 */
using EVTANEX.Utilities;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace EVTANEX.ViewModels
{
    class AboutViewModel : BaseViewModel
    {
        public AboutViewModel()
        {            
            OpenWebCommand = new Command(() => Device.OpenUri(new Uri("http://www.eventsoftware.example")));
        }

        public ICommand OpenWebCommand { get; }        
    }
}
