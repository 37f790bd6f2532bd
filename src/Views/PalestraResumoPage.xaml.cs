/*
 * Shows a summary of the selected event, bound to either an AgendaViewModel or a
 * ProgramacaoViewModel, and sizes the speaker list to its speaker count. Selections in that list
 * are cleared as soon as they happen.
 */
using EVTANEX.Models;
using EVTANEX.ViewModels;
using EVTANEX.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EVTANEX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PalestraResumoPage : ContentPage
    {
        public PalestraResumoPage(object pViewModel)
        {
            InitializeComponent();

            int contPalestrantes = 0;

            // Any other object leaves BindingContext unset and the count at zero, so the list gets
            // zero height.
            if (pViewModel is AgendaViewModel)
            {
                AgendaViewModel vm = pViewModel as AgendaViewModel;

                contPalestrantes = vm.eventoSelecionado.Palestrantes.Count;

                this.BindingContext = vm;
            }
            else if (pViewModel is ProgramacaoViewModel)
            {
                ProgramacaoViewModel vm = pViewModel as ProgramacaoViewModel;

                contPalestrantes = vm.eventoSelecionado.Palestrantes.Count;

                this.BindingContext = vm;
            }

            // Three speakers give a height of 450.
            listViewPalestrantes.HeightRequest = 150 * contPalestrantes;
        }

        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var listView = (ListView)sender;
            // Clearing SelectedItem lets a later tap on the same row raise ItemSelected again.
            listView.GetType().GetProperty("SelectedItem").SetValue(listView, null);
        }
    }
}
