/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using EVTANEX.Models;
using EVTANEX.Views;
using EVTANEX.ViewModels;

using ImageCircle.Forms.Plugin.Abstractions;

namespace EVTANEX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgendaPage : ContentPage
    {
        public AgendaPage()
        {
            // Builds the controls declared in the XAML; skipping it leaves the page empty.
            InitializeComponent();
        }
    }
}
