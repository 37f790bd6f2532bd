/*
 * Code-behind for a XAML page whose binding context is an AnotacaoViewModel built for the talk
 * passed to its constructor.
 */
using EVTANEX.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EVTANEX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnotacaoPage : ContentPage
    {
        public AnotacaoPage(Palestra pPalestra)
        {
            InitializeComponent();
            BindingContext = new ViewModels.AnotacaoViewModel(pPalestra);
        }
    }
}
