/*
 * Moves between pages of the Xamarin.Forms app by acting on Application.Current.MainPage. Plain
 * push and pop calls use the main page's own stack. The InDetailPage variants target the detail
 * NavigationPage when the main page is a master-detail page and fall back to the plain calls
 * otherwise. ToLogin, ToMain and ChangeDetailPage replace pages instead of pushing them, so the
 * stacks they replace are discarded.
 */
using EVTANEX.Views;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace EVTANEX.Services
{
	class Navigation : INavigation
	{
		/// <summary>
		/// Does the same pop as PopAsync; both act on the main page's stack, not the detail's.
		/// </summary>
		public async Task BackAsync()
		{
			await Application.Current.MainPage.Navigation.PopAsync();
		}

		public async Task PopModal()
		{
			await Application.Current.MainPage.Navigation.PopModalAsync();
		}

		public async Task PopAsync()
		{
			await Application.Current.MainPage.Navigation.PopAsync();
		}

		public async Task PopAsyncInDetailPage()
		{
            MasterDetailPage master = Application.Current.MainPage as MasterDetailPage;

            if (master == null)
            {
                await this.PopAsync();
                return;
            }

            // Expects Detail to be a NavigationPage, as in PushAsyncInDetailPage; otherwise detail
            // is null and the pop throws.
            NavigationPage detail = master.Detail as NavigationPage;
            await detail.PopAsync();
        }

		public async Task PushAsync(Page newPage)
		{
			await Application.Current.MainPage.Navigation.PushAsync(newPage);
		}
        public async Task PushAsyncInDetailPage(Page newPage)
        {
            MasterDetailPage master = Application.Current.MainPage as MasterDetailPage;

            if (master == null)
            {
                await this.PushAsync(newPage);
                return;
            }

            NavigationPage detail = master.Detail as NavigationPage;
            await detail.PushAsync(newPage);
        }

        public async Task PushModalAsync(Page newPage)
		{
			await Application.Current.MainPage.Navigation.PushModalAsync(newPage);
		}

		public void ToLogin()
		{
			// Wrapping LoginPage in a NavigationPage lets the login flow push further pages.
			Application.Current.MainPage = new NavigationPage(new LoginPage());
		}

		/// <summary>
		/// Requires the main page to be a master-detail page; otherwise master is null and this
		/// throws. The new page gets a fresh NavigationPage, which drops the old detail stack, and
		/// setting IsPresented to false closes the menu.
		/// </summary>
		public void ChangeDetailPage(Page newPage)
		{
            MasterDetailPage master = Application.Current.MainPage as MasterDetailPage;

            master.Detail = new NavigationPage(newPage);
            master.IsPresented = false;
		}

		public void ToMain()
		{
            try
            {
                Application.Current.MainPage = new Main();

            }
            catch(System.Exception)
            {
                // If building Main throws, the app lands on the login page instead of keeping its
                // current root.
                this.ToLogin();
            }
		}
	}
}
