/*
 * Page navigation: pushing and popping normal, detail and modal pages, going back, and switching
 * to login, main or a new detail page.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace EVTANEX.Services
{
    public interface INavigation
    {
        Task BackAsync();
        Task PopModal();
        Task PopAsync();
        Task PopAsyncInDetailPage();
        Task PushAsync(Page newPage);
        Task PushAsyncInDetailPage(Page newPage);
        Task PushModalAsync(Page newPage);
        void ToLogin();
        void ChangeDetailPage(Page newPage);
        void ToMain();
    }
}
