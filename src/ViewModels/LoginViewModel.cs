using EVTANEX.Helpers;
using EVTANEX.Models;
using EVTANEX.POM.Request.Responses;
using EVTANEX.Services;
using Newtonsoft.Json;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using System.Text.RegularExpressions;

namespace EVTANEX.ViewModels
{
    public class LoginViewModel
    {
        #region Properties
        public User User { get; set; }

        public ICommand LoginCommand => new Command(async () =>
        {
            #region Verificando se usuário e senha foram preenchidos
            if (string.IsNullOrEmpty(User.Password) || string.IsNullOrEmpty(User.Username))
            {
                await Application.Current.MainPage.DisplayAlert("Erro", "Preencha usuário e senha", "OK");
                return;
            }
            #endregion

            #region Requisição para a API (Login)
            // Transformar CPF em número
            User.Username = Regex.Replace(User.Username, @"\D", "");
            var login = await ApiService.Login(User.Username, User.Password);

            if (login == null)
            {
                await Application.Current.MainPage.DisplayAlert("Erro", "Houve um erro interno", "OK");
                return;
            }
            if (login.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                await Application.Current.MainPage.DisplayAlert("Erro", login.Message, "OK");
                return;
            }
            if (login.StatusCode != System.Net.HttpStatusCode.OK)
            {
                await Application.Current.MainPage.DisplayAlert("Erro", login.Message, "OK");
                return;
            }
            #endregion

            #region Armazenando o usuário
            var serializedUser = JsonConvert.SerializeObject(User);
            Settings.User = serializedUser;
            #endregion

            #region Armazenando o Token
            var serializedToken = JsonConvert.SerializeObject(login.Response);
            Settings.Token = serializedToken;
            #endregion

            #region Exibindo tela de menu
            await Application.Current.MainPage.Navigation.PushAsync(new Views.MenuPage());
            await Application.Current.MainPage.Navigation.RemovePageAsync(Application.Current.MainPage.Navigation.NavigationStack[0]);
            #endregion
        });
        public ICommand PrimeiroAcessoCommand => new Command(async () =>
        {
            await Application.Current.MainPage.Navigation.PushAsync(new Views.PrimeiroAcessoPage1());
            await Application.Current.MainPage.Navigation.RemovePageAsync(Application.Current.MainPage.Navigation.NavigationStack[0]);
        });
        public ICommand EsqueciSenhaCommand => new Command(async () =>
        {
            await Application.Current.MainPage.Navigation.PushAsync(new Views.EsqueceuSenhaPage1());
            await Application.Current.MainPage.Navigation.RemovePageAsync(Application.Current.MainPage.Navigation.NavigationStack[0]);
        });
        #endregion
    }
}
