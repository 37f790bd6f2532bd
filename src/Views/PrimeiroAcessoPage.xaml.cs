/*
 * Code-behind that only loads the page's compiled XAML and sets no binding context here.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EVTANEX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrimeiroAcessoPage : ContentPage
    {
        public PrimeiroAcessoPage()
        {
            InitializeComponent();
        }
    }
}
