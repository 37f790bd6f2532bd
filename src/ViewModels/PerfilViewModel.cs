/*
 * View model for the profile page that adds nothing to its base, which supplies Profile and the
 * services.
 */
using EVTANEX.Services;

namespace EVTANEX.ViewModels
{
    class PerfilViewModel : BaseViewModel
    {
    }
}
