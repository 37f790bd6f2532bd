/*
 * Loads and saves a free-text note for one talk in local persistence, under the key "Anotacao"
 * followed by the talk's Id.
 */
using EVTANEX.Models;
using EVTANEX.Services;
using System.Windows.Input;
using Xamarin.Forms;

namespace EVTANEX.ViewModels
{
    class AnotacaoViewModel : BaseViewModel
    {
        #region Comandos
        public ICommand SalvarAnotacaoCommand { get; }
        #endregion
        #region Propriedades
        Palestra palestra;
        public Palestra Palestra
        {
            get { return palestra; }
            set
            {
                SetProperty(ref palestra , value);
            }
        }

        string anotacao;
        public string Anotacao
        {
            get { return anotacao; }
            set
            {
                SetProperty(ref anotacao, value);
            }
        }

        #endregion
        public AnotacaoViewModel(Palestra pPalestra)
        {
            SalvarAnotacaoCommand = new Command(SalvarAnotacao);
            Palestra = pPalestra;
            // A note is loaded only when the key exists, so a talk with none starts with a null
            // Anotacao.
            if (_persistanceService.Exist("Anotacao" + pPalestra.Id))
            {
                Anotacao = _persistanceService.Load<string>("Anotacao" + pPalestra.Id);
            }
        }

        public void SalvarAnotacao()
        {
            // Overwrites any note stored for this talk; the confirmation is started but not
            // awaited.
            _persistanceService.Save("Anotacao" + Palestra.Id , Anotacao);
            _messageService.NotifyAsync("Aviso", "Anotação salva!");
        }
    }
}
