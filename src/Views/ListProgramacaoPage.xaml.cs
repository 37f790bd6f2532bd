/*
 * Code-behind for a Xamarin.Forms page whose constructor just builds the XAML-compiled layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EVTANEX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListProgramacaoPage : ContentPage
	{
        public ListProgramacaoPage()
        {
            // Builds the controls declared in the markup.
            InitializeComponent();
        }
    }
}
