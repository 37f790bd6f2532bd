/*
 * User dialogs: action sheets that give a string, notifications, and a question with accept and
 * cancel buttons that gives a bool.
 */
using System.Threading.Tasks;

namespace EVTANEX.Services
{
    public interface IMessage
    {
        Task<string> DisplayActionSheet(string pTitle, string[] pButtons);
        Task<string> DisplayActionSheet(string pTitle, string pDestruction, string[] pButtons);
        Task NotifyAsync(string title, string message);
        Task<bool> ShowQuestion(string title, string message, string buttonAccept, string buttonCancel);
    }
}
