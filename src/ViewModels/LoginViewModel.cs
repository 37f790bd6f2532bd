/*
 * Drives the login screen. It fills the fields from a stored credential, checks and submits the
 * CPF and password, and keeps or clears the stored credential according to the Remember flag. On
 * success it navigates to the main page. Failures are turned into user messages by exception type,
 * and the two other commands open the first-access and password-recovery pages as modals.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Input;
using EVTANEX.Models;
using Xamarin.Forms;

namespace EVTANEX.ViewModels
{
    class LoginViewModel : BaseViewModel
    {
        private User user;

        public ICommand LoginCommand { get; }

        public ICommand PrimeiroAcessoCommand { get; }

        public ICommand EsqueciSenhaCommand { get; }

        public User User { get => user; set => SetProperty(ref user, value); }

        public LoginViewModel()
        {
            LoginCommand = new Command(Login);
            PrimeiroAcessoCommand = new Command(PrimeiroAcesso);
            EsqueciSenhaCommand = new Command(EsqueciSenha);
            User = new User();

            // Prefilled values come with Remember ticked, so logging in without changes keeps the
            // stored entry unchanged.
            if (App.Credential.CredentialExists)
            {
                User.Username = App.Credential.Username;
                User.Password = App.Credential.Password;
                User.Remember = true;
            }
        }

        async void Login()
        {
            if (string.IsNullOrWhiteSpace(User.Username) || string.IsNullOrWhiteSpace(User.Password))
            {
                await _messageService.NotifyAsync(string.Empty, "Os Campos CPF e Senha, são obrigatórios");
                return;
            }
            // Transformar CPF em número
            User.Username = Regex.Replace(User.Username, @"\D", "");

            try
            {
                IsBusy = true;
                // The field user holds the same object as User. App.Profile is set only when the
                // call returns without throwing.
                App.Profile = await App.Api.Login(user);

                // A stored entry that differs from the typed values is replaced, so one account is
                // kept. Unticking Remember deletes the stored entry.
                if (User.Remember)
                {
                    if (App.Credential.Username != User.Username || App.Credential.Password != User.Password)
                    {
                        App.Credential.DeleteCredentials();
                        App.Credential.SaveCredentials(User.Username, User.Password);
                    }
                }
                else if (App.Credential.CredentialExists)
                    App.Credential.DeleteCredentials();

                // Navigation happens only after a successful login and the credential update.
                _navigationService.ToMain();
                _navigationService.ChangeDetailPage(new Views.ListProgramacaoPage());
            }
            catch (UnauthorizedAccessException)
            {
                IsBusy = false;
                await _messageService.NotifyAsync("Acesso não autorizado", "Usuário ou senha, inválido!");
            }
            catch (System.Threading.Tasks.TaskCanceledException)
            {
                IsBusy = false;
                await _messageService.NotifyAsync("Ops!", "Não conseguimos comunicação com nosso serviço. Por favor, tente novamente mais tarde.");
            }
            catch (Exception)
            {
                IsBusy = false;
                await _messageService.NotifyAsync("Ops!", "Desculpe, mas ocorreu um erro inesperado ao efetuar o login. Por favor, tente novamente.");
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void EsqueciSenha()
        {
            _navigationService.PushModalAsync(new Views.RecuperarAcessoPage());
        }

        void PrimeiroAcesso()
        {
            _navigationService.PushModalAsync(new Views.PrimeiroAcessoPage());
        }
    }
}
