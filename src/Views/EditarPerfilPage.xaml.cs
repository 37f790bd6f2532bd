/*
 * Xamarin.Forms page code-behind whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EVTANEX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditarPerfilPage : ContentPage
    {
		public EditarPerfilPage()
		{
			// Loads the XAML-declared controls; they cannot be used before this.
			InitializeComponent();
        }
    }
}
