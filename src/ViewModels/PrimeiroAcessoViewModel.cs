/*
 * Handles a first-access request. It requires a CPF that has exactly 11 digits once cleaned, sends
 * it to the API, and shows the text the API returns. It then closes the modal. Any exception
 * during the request is shown to the user with its message.
 */
using EVTANEX.Models;
using System;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Xamarin.Forms;

namespace EVTANEX.ViewModels
{
    class PrimeiroAcessoViewModel : BaseViewModel
    {
        private User user;

        public ICommand SolicitarCommand { get; }

        public ICommand CancelCommand { get; }

        public User User { get => user; set => SetProperty(ref user, value); }

        public PrimeiroAcessoViewModel()
        {
            SolicitarCommand = new Command(SolicitarAcesso);
            CancelCommand = new Command(Close);
            User = new User();
        }

        async void SolicitarAcesso()
        {
            try
            {
                // Only presence and, once the CPF is cleaned to its digits, a length of exactly 11
                // digits are checked.
                if (string.IsNullOrWhiteSpace(User.Username))
                {
                    await _messageService.NotifyAsync("Alerta", "O Campo CPF é obrigatório");
                    return;
                }
                // Transformar CPF em número
                User.Username = Regex.Replace(User.Username, @"\D", "");
                if(User.Username.Length != 11)
                {
                    await _messageService.NotifyAsync("CPF inválido", "Para CPF é obrigatório 11 dígitos");
                    return;
                }

                IsBusy = true;
                var result = await App.Api.SolicitarAcesso(User);

                // The API's result string becomes the message body. The modal is popped only after
                // this notification call completes.
                await _messageService.NotifyAsync("Solicitação recebida", result);
                await _navigationService.PopModal();

                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                await _messageService.NotifyAsync("Não foi possível executar a operação", ex.Message);
            }
        }

        public void Close()
        {
            // Serves as the cancel command and pops the modal without awaiting it.
            _navigationService.PopModal();
        }
    }
}
