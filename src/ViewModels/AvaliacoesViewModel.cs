/*
 * Loads all ratings of one talk and shows their average as text. The constructor stores the talk
 * and schedules Init on the UI thread; Init fetches the list and then derives MediaAvaliacao from
 * it.
 */
using EVTANEX.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace EVTANEX.ViewModels
{
    class AvaliacoesViewModel : BaseViewModel
    {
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
        ICollection<Avaliacao> avaliacoes;
        public ICollection<Avaliacao> Avaliacoes
        {
            get { return avaliacoes; }
            set
            {
                SetProperty(ref avaliacoes, value);
            }
        }
        string mediaAvaliacao;
        public string MediaAvaliacao
        {
            get { return mediaAvaliacao; }
            set
            {
                SetProperty(ref mediaAvaliacao , value);
            }
        }
        #endregion

        public AvaliacoesViewModel(Palestra pPalestra)
        {
            Palestra = pPalestra;
            // Runs on the UI thread, as the bound properties and the alert need it.
            Device.BeginInvokeOnMainThread(() => Init());
        }

        public async Task Init()
        {
            try
            {
                IsBusy = true;
                // A failure in the fetch or in the average shows the error alert and leaves
                // MediaAvaliacao as it was.
                Avaliacoes = await App.Api.GetAllAvaliacaoByPalestra(Palestra);
                MediaAvaliacao = CalculeMedia();
            }
            catch(Exception)
            {
                IsBusy = false;
                await _messageService.NotifyAsync("Ops!", "Ocorreu uma falha inesperada. Por favor, tente novamente.");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// With ratings 4 and 5 the sum is 9 and the count 2, giving 4.5, which the current
        /// culture's "N" pattern formats by default with two decimals as 4.50. An empty list gives
        /// 0 divided by 0, which is NaN, so the text says there is no rating.
        /// </summary>
        private string CalculeMedia()
        {
            double somaRating = Avaliacoes.Sum(a => a.Rating);
            double qtdAvaliacoes = Avaliacoes.Count;

            double media = (somaRating / qtdAvaliacoes);
            if (Double.IsNaN(media))
                return "Sem avaliação";
            return media.ToString("N");
        }
    }
}
