using EVTANEX.Models;
using EVTANEX.Services;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Auth;
using Xamarin.Forms;

namespace EVTANEX.ViewModels
{
    /// <summary>
    /// Shows or creates the current user's rating of a talk, with five star icons and the comment
    /// field shown only once a star is chosen.
    /// </summary>
    class AvaliarViewModel : BaseViewModel
    {
        #region Comandos
        public ICommand EstrelaCommand { get; }
        public ICommand EnviarAvaliacaoCommand { get; }
        public ICommand CancelCommand { get; }
        #endregion

        #region Propriedades
        Avaliacao avaliacao;
        public Avaliacao Avaliacao
        {
            get { return avaliacao; }
            set
            {
                SetProperty(ref avaliacao , value);
            }
        }
        string[] iconeEstrela;
        public string[] IconeEstrela
        {
            get { return iconeEstrela; }
            set
            {
                SetProperty(ref iconeEstrela, value);
            }
        }

        bool camposVisiveis;
        public bool CamposVisiveis
        {
            get { return camposVisiveis; }
            set
            {
                SetProperty(ref camposVisiveis, value);
            }
        }
        #endregion

        public AvaliarViewModel(Palestra pPalestra)
        {
            EstrelaCommand = new Command(AlterarEstrelasAtivas);
            EnviarAvaliacaoCommand = new Command(EnviarAvaliacao);
            CancelCommand = new Command(Close);

            // Init is async void, so this only starts it, on the UI thread; failures are handled
            // inside Init.
            Device.BeginInvokeOnMainThread(() =>
            {
                Init(pPalestra);
            });
        }

        public async void Init(Palestra palestra)
        {
            try
            {
                IsBusy = true;

                Avaliacao = await App.Api.GetSingleAvaliacao(palestra);
                // When the server has no rating from this user, a blank one is made for the
                // current profile, with Rating 0, so every star is empty and the fields stay
                // hidden.
                if(Avaliacao == null)
                {
                    Avaliacao = new Avaliacao { Username = Profile.Username, Participante = Profile };
                }
                // Set after both paths so a new rating is also tied to this talk; the page is
                // told again so it shows the talk's name.
                Avaliacao.Palestra = palestra;
                Notify(nameof(Avaliacao));
                UpdateStatusEstrelas(Avaliacao.Rating);
            }
            catch (Exception)
            {
                IsBusy = false;
                await _messageService.NotifyAsync("Ops.", "Ocorreru um erro inesperado. Por favor, tente novamente.");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Stars with an index below value are filled; for value 3 stars 0 to 2 are yellow and 3
        /// and 4 are grey. Values above 5 fill all five.
        /// </summary>
        public void UpdateStatusEstrelas(int value)
        {
            IconeEstrela = new string[5];
            for (int i = 0; i < 5; i++)
            {
                IconeEstrela[i] = (i < value ? "ic_star_yellow_600_18dp.png" : "ic_star_border_grey_600_18dp.png");
            }
            // The array is filled after it is set, so the bound stars are told again; they bind
            // one way, as a star written back into the string array would throw.
            Notify(nameof(IconeEstrela));
            CamposVisiveis = value > 0;
        }


        public void AlterarEstrelasAtivas(object sender)
        {
            // The command parameter must be a string holding an integer, normally "1" to "5";
            // anything else throws here. Until a rating is loaded a star changes nothing.
            if (Avaliacao == null) return;
            Avaliacao.Rating = int.Parse((string)sender);
            UpdateStatusEstrelas(Avaliacao.Rating);
        }

        public async void EnviarAvaliacao()
        {
            try
            {
                // A rating is not sent without a comment, even when stars are chosen.
                if (string.IsNullOrWhiteSpace(Avaliacao.Text))
                {
                    await _messageService.NotifyAsync("Atenção", "Campo comentário é obrigatório");
                    return;
                }
                IsBusy = true;

                await App.Api.SendAvaliacao(Avaliacao);
                await _messageService.NotifyAsync("Obirgado", "Recebemos sua avaliação com sucesso.");
                Close();
            }
            catch (Exception)
            {
                IsBusy = false;
                await _messageService.NotifyAsync("Ops!", "Houve uma falha ao enviar sua avaliação. Por favor, tente novamente.");
            }
            finally
            {
                IsBusy = false;
            }
        }

        public void Close()
        {
            _navigationService.PopAsyncInDetailPage();
        }
    }
}
