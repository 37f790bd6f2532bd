using EVTANEX.Helpers;
using EVTANEX.Models;
using EVTANEX.POM.Request.Responses;
using EVTANEX.Services;
using Newtonsoft.Json;
using System;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Xamarin.Forms;

namespace EVTANEX.ViewModels
{
    public class PrimeiroAcessoViewModel : BaseViewModel
    {
        #region Properties
        public User User { get; set; }

        public ICommand AcessarSistemaCommand => new Command(async () =>
        {
            #region Verificando se as senhas coincidem
            if (User.Password != User.ConfirmPassword)
            {
                await Application.Current.MainPage.DisplayAlert("Erro", "As Senhas não coincidem", "OK");
                return;
            }
            #endregion

            #region Requisição para a API (Cadastro do Usuário)
            // Transformar CPF em número
            User.Username = Regex.Replace(User.Username, @"\D", "");
            var response = await ApiService.SaveUser(User);

            if (response == null)
            {
                await Application.Current.MainPage.DisplayAlert("Erro", "Houve um erro interno", "OK");
                return;
            }

            if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                await Application.Current.MainPage.DisplayAlert("Erro", response.Message, "OK");
                return;
            }

            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                await Application.Current.MainPage.DisplayAlert("Erro", response.Message, "OK");
                return;
            }

            // Caso seja bem sucedido (200 OK)
            await Application.Current.MainPage.DisplayAlert("Sucesso !", response.Message, "OK");
            #endregion

            #region Armazenando o Token
            var serializedToken = JsonConvert.SerializeObject(response.Response);
            Settings.Token = serializedToken;
            #endregion

            #region Navegando para a página de atualização do Banco
            await Application.Current.MainPage.Navigation.PushAsync(new Views.AtualizarDados());
            await Application.Current.MainPage.Navigation.RemovePageAsync(Application.Current.MainPage.Navigation.NavigationStack[0]);
            #endregion
        });
        #endregion
    }
}
