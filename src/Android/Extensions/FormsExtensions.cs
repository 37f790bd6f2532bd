/*
 * Extension that repaints the Android action bar container with the navigation page's bar
 * background color, so the bar shows one flat color instead of its default background.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Graphics.Drawables;
using Android.App;

namespace EVTANEX.Android.Extensions
{
    public static class FormsExtensions
    {
        public static void RemoveNavbarBorder(this NavigationPage view)
        {
            var actionBarContainerId = Resource.Id.action_bar_container;

            var activity = Forms.Context as Activity;
            var actionbarLayout = activity.FindViewById(actionBarContainerId);

            actionbarLayout.SetBackgroundDrawable(new ColorDrawable(view.BarBackgroundColor.ToAndroid()));
        }
    }
}
