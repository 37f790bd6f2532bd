/*
 * Xamarin.Forms page whose XAML bindings resolve against an AvaliarViewModel built from the given
 * Palestra.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using EVTANEX.Models;

namespace EVTANEX.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AvaliarPage : ContentPage
	{
		
		public AvaliarPage(Palestra pPalestra)
		{
			InitializeComponent ();
			// Set after InitializeComponent so the XAML-created controls exist when bindings
			// resolve.
			BindingContext = new ViewModels.AvaliarViewModel(pPalestra);
        }
	}
}
