/*
 * Drives the access-recovery modal. SolicitarAcesso checks the CPF entered as User.Username, sends
 * the request through the API, shows the server's reply and closes the modal. Close only pops the
 * modal.
 */
using EVTANEX.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace EVTANEX.ViewModels
{
    class RecuperarAcessoViewModel : BaseViewModel
    {
        private User user;

        public ICommand SolicitarCommand { get; }

        public ICommand CancelCommand { get; }

        public User User { get => user; set => SetProperty(ref user, value); }

        public RecuperarAcessoViewModel()
        {
            SolicitarCommand = new Command(SolicitarAcesso);
            CancelCommand = new Command(Close);
            User = new User();
        }

        async void SolicitarAcesso()
        {
            try
            {
                // Only presence and length are checked, and exactly 11 characters are required.
                // "123.456.789" has 11 characters and passes, while "123456789" is rejected.
                if (string.IsNullOrWhiteSpace(User.Username))
                {
                    await _messageService.NotifyAsync("Alerta", "O Campo CPF é obrigatório");
                    return;
                }
                else if (User.Username.Length != 11)
                {
                    await _messageService.NotifyAsync("CPF inválido", "Para CPF é obrigatório 11 dígitos");
                    return;
                }

                IsBusy = true;
                var result = await App.Api.RecuperarAcesso(User);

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
            _navigationService.PopModal();
        }
    }
}
