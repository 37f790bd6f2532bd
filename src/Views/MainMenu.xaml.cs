/*
 * Shows the current participant's name, company and role in three spans, and passes menu list taps
 * to a MainMenuViewModel. The profile is read from this page's binding context once, right after
 * InitializeComponent; taps go to the view model bound to the app's MasterDetailPage master.
 */
using EVTANEX.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EVTANEX.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MainMenu : ContentPage
	{
		public MainMenu ()
		{
			InitializeComponent();

            // Runs after InitializeComponent, because the named spans exist only once the XAML has
            // loaded.
            InsertTextInSpan();
		}

        private void InsertTextInSpan()
        {
            MainMenuViewModel viewModel = BindingContext as MainMenuViewModel;

            Models.Participante participante = viewModel.Profile;

            spanParticipante.Text = participante.Nome;
            spanEmpresa.Text = participante.Empresa;
            spanCargo.Text = participante.Cargo;

        }

        private void LtvItens_ItemTapped(object sender, ItemTappedEventArgs e)
        {

            MasterDetailPage mainPage = Application.Current.MainPage as MasterDetailPage;
            var contentPage = mainPage.Master;
            var mainMenuViewModel = contentPage.BindingContext as MainMenuViewModel;

            mainMenuViewModel.ItemTapped(e);
            
            /// Hack para reset do item Selecionado.
            sender.GetType().GetProperty("SelectedItem").SetValue(sender, null);

        }
    }
}
