/*
 * Sends a question about one talk from the user's profile and closes the modal page it is shown
 * in. The text is checked before anything is sent. An empty or whitespace-only question only
 * raises a notice and keeps the page open.
 */
using EVTANEX.Models;
using EVTANEX.Services;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace EVTANEX.ViewModels
{
    class PerguntaViewModel : BaseViewModel
    {
        #region Comandos
        public ICommand SendPerguntaCommand { get; }
        public ICommand CancelCommand { get;  }
        #endregion
        #region Propriedades
        Palestra palestra;
        public Palestra Palestra
        {
            get { return palestra; }
            set
            {
                SetProperty(ref palestra, value);
            }
        }

        string pergunta;
        public string Pergunta
        {
            get { return pergunta; }
            set
            {
                SetProperty(ref pergunta, value);
            }
        }
        #endregion
        #region MetodosPublicos
        public PerguntaViewModel(Palestra pPalestra)
        {
            SendPerguntaCommand = new Command(SendPergunta);
            CancelCommand = new Command(Cancel);
            Palestra = pPalestra;
        }
        #endregion
        #region MetodosPrivados
        void Cancel()
        {
            _navigationService.PopModal();
        }

        async void SendPergunta()
        {
            try
            {
                if (String.IsNullOrWhiteSpace(Pergunta))
                {
                    await _messageService.NotifyAsync("Campo pergunta é obrigatório", "");
                    return;
                }
                // Busy is set only after validation, so the early return never leaves it set.
                IsBusy = true;
                await App.Api.SendPergunta(Palestra, Profile, Pergunta);
                await _messageService.NotifyAsync("Pergunta enviada", "");
                // The page closes only after the send and the notice succeed; on any failure it
                // stays open so the question can be sent again.
                await _navigationService.PopModal();
                
            }
            catch (TaskCanceledException)
            {
                // A cancelled task gets a message about the connection. This catch must stay above
                // the general one, because TaskCanceledException derives from Exception. The
                // finally still clears busy.
                await _messageService.NotifyAsync("Pergunta não enviada", "Desculpe, mas tivemos problema na conexão com o nosso serviço. Por favor, tente mais tarde");
                return;
            }
            catch (Exception)
            {
                IsBusy = false;
                await _messageService.NotifyAsync("Ops!", "Ocorreu um erro inesperado, não foi possível enviar sua pergunta.");
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion
    }
}
