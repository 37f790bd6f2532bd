/*
 * Loads every participant and groups them by the first letter of the name for a grouped list.
 * LoadParticipantes runs on the UI thread from the constructor and builds a fresh group
 * collection, assigning it once at the end. The view therefore sees one change, and a failed load
 * keeps the previous list.
 */
using EVTANEX.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace EVTANEX.ViewModels
{
    class ParticipantesViewModel : BaseViewModel
    {
        private ObservableCollection<ListGroupItem<Participante>> participantes;
        public ObservableCollection<ListGroupItem<Participante>> Participantes
        {
            get { return participantes; }
            set
            {
                SetProperty(ref participantes, value);
            }
        }

        public ParticipantesViewModel()
        {
            Device.BeginInvokeOnMainThread(() => LoadParticipantes());
        }

        private async Task LoadParticipantes()
        {
            try
            {
                IsBusy = true;
                ObservableCollection<ListGroupItem<Participante>> newParticipantes= new ObservableCollection<ListGroupItem<Participante>>();
                IList<Participante> tempParticipantes = await App.Api.GetAllParticipante();
                foreach (Participante item in tempParticipantes)
                {
                    // An empty or null name goes to a group with a blank initial.
                    String inicial = string.IsNullOrEmpty(item.Nome) ? "" : item.Nome[0].ToString();
                    inicial = inicial.Normalize(NormalizationForm.FormC);

                    // Groups match when the initials compare equal in the current culture while
                    // ignoring nonspacing marks, so "É" joins an "E" group; case is not ignored,
                    // so "a" and "A" form separate groups. The key is the initial of the first
                    // participant placed in that group, and groups follow the order in which their
                    // first member arrives.
                    ListGroupItem<Participante> grupoAtual = newParticipantes.Where(x => String.Compare(x.Key, inicial , culture: CultureInfo.CurrentCulture, options: CompareOptions.IgnoreNonSpace) == 0 ).FirstOrDefault();

                    if(grupoAtual == null)
                    {
                        grupoAtual = new ListGroupItem<Participante> { Key = inicial };
                        newParticipantes.Add(grupoAtual);
                    }
                    grupoAtual.Add(item);
                }
                Participantes = newParticipantes;
            }
            catch (Exception)
            {
                IsBusy = false;
                await _messageService.NotifyAsync("", "Desculpe, mais houve uma falha ao carregar a lista de participantes. Por favor tente novamente");
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
