/*
 * Shows the talks of one event grouped by date and lets the user switch events, open or close date
 * groups, schedule or unschedule a talk with a local reminder, and open the rating, summary and
 * question pages. InitializeGroups fetches an event's talks and the user's agenda, marks the
 * scheduled talks and builds TodasProgramacoes. UpdateExpandedGroups then builds
 * ProgramacoesExpanded, the list the view shows, with its groups in the same order. Every change
 * to talks or groups is followed by that rebuild, and the rebuilt list is what the view sees.
 */
using EVTANEX.Models;
using EVTANEX.Views;
using Plugin.LocalNotifications;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace EVTANEX.ViewModels
{
    class ProgramacaoViewModel : BaseViewModel
    {
        #region Comandos
        public ICommand CollapseCommand { get; }
        public ICommand OpenAvaliacaoCommand { get; }
        public ICommand OpenResumoCommand { get; }
        public ICommand ReservarCommand { get; }
        public ICommand OpenProgramacaoCommand { get; }
        public ICommand OpenPerguntaCommand { get; }
        #endregion
        #region PropriedadesInternas
        /// <summary>
        /// These are public backing fields; writing them directly raises no change notice, as
        /// OpenResumo does with eventoSelecionado.
        /// </summary>
        public ObservableCollection<ExpandableListGroup<Palestra>> todasProgramacoes;
        public ObservableCollection<ExpandableListGroup<Palestra>> programacoesExpanded;
        public Palestra eventoSelecionado;
        /// <summary>
        /// Set only when an event is picked through OpenProgramacao, so it stays null after the
        /// first load.
        /// </summary>
        private string titleList;
        #endregion

        #region Propriedades
        ObservableCollection<ExpandableListGroup<Palestra>> TodasProgramacoes
        {
            get { return todasProgramacoes; }
            set
            {
                SetProperty(ref todasProgramacoes, value);
            }
        }

        public ObservableCollection<ExpandableListGroup<Palestra>> ProgramacoesExpanded
        {
            get { return programacoesExpanded; }
            set
            {
                SetProperty(ref programacoesExpanded, value);
            }
        }
        public Palestra EventoSelecionado
        {
            get { return eventoSelecionado; }
            set
            {
                SetProperty(ref eventoSelecionado, value);
            }
        }
        public string TitleList
        {
            get { return titleList; }
            set
            {
                SetProperty(ref titleList, value);
            }
        }
        #endregion


        public ProgramacaoViewModel()
        {
            CollapseCommand = new Command(ChangeCollapse);
            OpenAvaliacaoCommand = new Command(OpenAvaliacao);
            OpenResumoCommand = new Command(OpenResumo);
            ReservarCommand = new Command(ReservarEvento);
            OpenProgramacaoCommand = new Command(OpenProgramacao);
            OpenPerguntaCommand = new Command(OpenPergunta);

            // Loads the event "RENBETO" first; other events load through OpenProgramacao using the
            // button text as the event name.
            Device.BeginInvokeOnMainThread(() => Init());
        }

        private async Task Init()
        {
            try
            {
                await InitializeGroups("RENBETO");
                // InitializeGroups shows its own errors without throwing; the list may then be
                // empty or partly filled.
                UpdateExpandedGroups();
            }
            catch (Exception)
            {
                await _messageService.NotifyAsync("Ops!", "Houve um erro ao carregar a programação. Por favor, tente novamente.");
            }
        }

        /// <summary>
        /// A new collection is assigned on every call, so the view rebinds through the property
        /// change. All talks of an expanded group are copied, scheduled or not; a collapsed group
        /// is kept with no items so its header stays.
        /// </summary>
        void UpdateExpandedGroups()
        {
            try
            {
                ProgramacoesExpanded = new ObservableCollection<ExpandableListGroup<Palestra>>();

                foreach (ExpandableListGroup<Palestra> group in TodasProgramacoes)
                {
                    ExpandableListGroup<Palestra> exGroup = new ExpandableListGroup<Palestra> { Key = group.Key, IsExpanded = group.IsExpanded };
                    if (group.IsExpanded)
                    {
                        foreach (Palestra item in group)
                        {
                            exGroup.Add(item);
                        }
                    }
                    ProgramacoesExpanded.Add(exGroup);
                }
            }
            catch
            {
                throw;
            }
        }

        public void ChangeCollapse(object sender)
        {
            try
            {
                ExpandableListGroup<Palestra> groupSelected = sender as ExpandableListGroup<Palestra>;
                // The indexes match because both lists hold the same groups in the same order. A
                // sender that is not a display group gives -1, the indexer throws and the empty
                // catch drops it.
                int indexSelected = ProgramacoesExpanded.IndexOf(groupSelected);
                TodasProgramacoes[indexSelected].InvertExpandState();

                UpdateExpandedGroups();
            }
            catch (Exception) { }
        }

        public async void OpenAvaliacao(object sender)
        {
            Palestra palestra = sender as Palestra;
            await _navigationService.PushAsyncInDetailPage(new AvaliacoesPage(palestra));
        }

        /// <summary>
        /// The command binds to this object overload; the tapped button's text is the event name
        /// passed to the string overload.
        /// </summary>
        private void OpenProgramacao(object sender)
        {
            Button buttonClicked = sender as Button;
            OpenProgramacao(buttonClicked.Text);
        }

        /// <summary>
        /// Titles the list with the event name and reloads; InitializeGroups reports its own
        /// failures, so the rebuild runs even after a failed load.
        /// </summary>
        private async void OpenProgramacao(String pNomeEvento)
        {
            TitleList = pNomeEvento;
            await InitializeGroups(pNomeEvento);
            UpdateExpandedGroups();
        }

        public async void OpenResumo(object sender)
        {
            // This is set through the field, so no change notice is raised; the summary page
            // receives this view model.
            eventoSelecionado = sender as Palestra;
            await _navigationService.PushAsyncInDetailPage(new PalestraResumoPage(this));
        }

        public async void ReservarEvento(object sender)
        {
            try
            {
                IsBusy = true;

                Palestra palestra = sender as Palestra;
                String mensagem = null;

                // Toggles the talk's scheduling. The local notification uses the talk's Id, so
                // cancelling with the same Id removes the reminder created when the talk was
                // scheduled.
                if (palestra.IsAgendado)
                {
                    await App.Api.RemoverAgendamentoPalestra(palestra);
                    // The flag changes only after the server call succeeds.
                    palestra.IsAgendado = false;

                    CrossLocalNotifications.Current.Cancel(palestra.Id);
                    mensagem = "Agendamento Removido";
                }
                else
                {
                    await App.Api.AgendarPalestra(palestra);
                    palestra.IsAgendado = true;
                    // A reminder is set 30 minutes before the start only when more than 30 minutes
                    // remain. A talk at 10:00 scheduled at 9:00 gets a reminder at 9:30, but one
                    // scheduled at 9:45 gets none.
                    if ((palestra.Data - DateTime.Now).TotalMinutes > 30)
                    {
                        CrossLocalNotifications.Current.Show("Palestra Agendada", "Sua palestra '" + palestra.Nome + "' começa em 30 min!", palestra.Id, palestra.Data.AddMinutes(-30));
                    }
                    mensagem = "Palestra agendada.";
                }
                // The rebuild assigns a fresh display collection, so the bound items are shown
                // again with the new flag.
                UpdateExpandedGroups();
                await _messageService.NotifyAsync("", mensagem);
            }
            catch (Exception)
            {
                IsBusy = false;
                await _messageService.NotifyAsync("Ops!", "Ocorreu um erro inesperado, por favor tente novamente.");
            }
            finally
            {
                IsBusy = false;
            }

        }

        public async Task InitializeGroups(string pGroup)
        {
            try
            {
                IsBusy = true;
                // Emptied first, so a failed load shows no talks of the previous event.
                TodasProgramacoes = new ObservableCollection<ExpandableListGroup<Palestra>>();
                ICollection<Palestra> listaDePalestras = await App.Api.GetAllPalestraByEvento(pGroup);
                // The user's agenda is fetched on every load and matched by Id: a talk whose Id,
                // say 7, appears among the scheduled talks gets IsAgendado set. The flag is never
                // cleared here.
                ICollection<Palestra> palestrasAgendadas = await App.Api.GetAllPalestraAgendadas(Profile.Id);

                foreach (Palestra evento in listaDePalestras)
                {
                    // Verificando se existe o grupo na lista
                    ExpandableListGroup<Palestra> grupoAtual = TodasProgramacoes.Where(x => x.Key == evento.DataString).FirstOrDefault();
                    // Talks are grouped by DataString in order of first appearance in the fetched
                    // list.
                    if (grupoAtual == null)
                    {
                        // Criando grupo e adicionando o evento
                        grupoAtual = new ExpandableListGroup<Palestra> { Key = evento.DataString };
                        TodasProgramacoes.Add(grupoAtual);
                    }

                    if (palestrasAgendadas.Where(p => p.Id == evento.Id).Count() > 0)
                    {
                        evento.IsAgendado = true;
                    }

                    grupoAtual.Add(evento);
                }
            }
            catch (ArgumentNullException)
            {
                IsBusy = false;
                // An ArgumentNullException gets a not-found message and any other exception a
                // generic one. Neither is rethrown, so the caller goes on to rebuild the display
                // list.
                await _messageService.NotifyAsync("Ops!", "Não encontramos o evento selecionado, por favor tente novamente.");
            }
            catch (Exception)
            {
                IsBusy = false;
                await _messageService.NotifyAsync("Ops!", "Ocorreu um erro inesperado, por favor tente novamente.");
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async void OpenPergunta(object sender)
        {
            Palestra palestra = sender as Palestra;
            await _navigationService.PushModalAsync(new PerguntaPage(palestra));
        }
    }
}
