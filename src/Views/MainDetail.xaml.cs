/*
 * Code-behind for a content page laid out in compiled XAML.
 */
using Xamarin.Forms.Xaml;

using Xamarin.Forms;

namespace EVTANEX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainDetail : ContentPage
    {
        public MainDetail()
        {
            InitializeComponent();
        }
    }
}
