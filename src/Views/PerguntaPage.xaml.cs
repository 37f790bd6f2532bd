/*
 * Code-behind for a XAML page whose binding context is a PerguntaViewModel built for the talk
 * passed to its constructor.
 */
using EVTANEX.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EVTANEX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PerguntaPage : ContentPage
    {
        public PerguntaPage(Palestra pPalestra)
        {
            InitializeComponent();
            BindingContext = new ViewModels.PerguntaViewModel(pPalestra);
        }
    }
}
