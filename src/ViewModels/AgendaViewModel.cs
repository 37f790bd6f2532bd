using EVTANEX.Models;
using EVTANEX.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace EVTANEX.ViewModels
{
    class AgendaViewModel : BaseViewModel
    {
        #region Comandos
        public ICommand CollapseCommand { get; set; }
        public ICommand ResumoCommand { get; set; }
        public ICommand AnotacoesCommand { get; set; }
        public ICommand AvaliarCommand { get; set; }
        public ICommand RemoverCommand { get; set; }
        #endregion

        #region Propriedade
        /// <summary>
        /// These backing fields are public, so code that writes them directly skips SetProperty and
        /// raises no change notice; OpenResumo does this with eventoSelecionado.
        /// </summary>
        public ObservableCollection<ExpandableListGroup<Palestra>> todosAgendamentos;
        public ObservableCollection<ExpandableListGroup<Palestra>> agendamentosExpanded;
        public Palestra eventoSelecionado;
        public ObservableCollection<ExpandableListGroup<Palestra>> TodosAgendamentos
        {
            get { return todosAgendamentos; }
            set
            {
                SetProperty(ref todosAgendamentos, value);
            }
        }
        public ObservableCollection<ExpandableListGroup<Palestra>> AgendamentosExpanded
        {
            get { return agendamentosExpanded; }
            set
            {
                SetProperty(ref agendamentosExpanded, value);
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
        #endregion

        public AgendaViewModel()
        {
            CollapseCommand = new Command(ChangeCollapse);
            ResumoCommand = new Command(OpenResumo);
            AnotacoesCommand = new Command(OpenAnotacao);
            AvaliarCommand = new Command(OpenAvaliacao);
            RemoverCommand = new Command(RemoverPalestra);

            TodosAgendamentos = new ObservableCollection<ExpandableListGroup<Palestra>>();
            AgendamentosExpanded = new ObservableCollection<ExpandableListGroup<Palestra>>();
            Initialize();
        }

        /// <summary>
        /// This is async void and starts from the constructor, so the view model is returned before
        /// the talks arrive and no caller can await it; every failure lands in the catch below.
        /// Talks are grouped by DataString in order of first appearance: talks dated A, B, A give
        /// group A with the first and third talk, then group B.
        /// </summary>
        public async void Initialize()
        {
            try
            {
                IsBusy = true;
                ICollection<Palestra> listaDePalestras = await App.Api.GetAllPalestraAgendadas(Profile.Id);
                TodosAgendamentos.Clear();

                // With no talks the user is told and the method ends before UpdateExpandedGroups,
                // so the displayed list is left as it was.
                if (listaDePalestras.Count == 0)
                {
                    await _messageService.NotifyAsync("", "Você não possui nenhuma palestra agendada no momento.");
                    return;
                }

                foreach (Palestra evento in listaDePalestras)
                {
                    // Verificando se existe o grupo na lista
                    ExpandableListGroup<Palestra> grupoAtual = TodosAgendamentos.Where(x => x.Key == evento.DataString).FirstOrDefault();
                    if (grupoAtual == null)
                    {
                        // Criando grupo e adicionando o evento
                        grupoAtual = new ExpandableListGroup<Palestra> { Key = evento.DataString };
                        TodosAgendamentos.Add(grupoAtual);
                    }
                    grupoAtual.Add(evento);
                }
                UpdateExpandedGroups();
            }
            catch (Exception)
            {
                IsBusy = false;
                await _messageService.NotifyAsync("Ops!", "Ocorreu um erro inesperado. Por favor, tente novamente.");
            }
            finally
            {
                IsBusy = false;
            }
        }

        void UpdateExpandedGroups()
        {
            if (TodosAgendamentos == null)
                return;

            AgendamentosExpanded.Clear();

            foreach (ExpandableListGroup<Palestra> group in TodosAgendamentos)
            {
                ExpandableListGroup<Palestra> exGroup = new ExpandableListGroup<Palestra> { Key = group.Key, IsExpanded = group.IsExpanded };
                if (group.IsExpanded)
                {
                    foreach (Palestra item in group)
                    {
                        if (item.IsAgendado)
                            exGroup.Add(item);
                    }
                }
                AgendamentosExpanded.Add(exGroup);
            }
        }

        public void ChangeCollapse(object sender)
        {
            try
            {
                // A sender that is not a display group gives index -1, whose indexer access
                // throws; the empty catch drops that failure and any other.
                int indexSelected = AgendamentosExpanded.IndexOf(sender as ExpandableListGroup<Palestra>);
                TodosAgendamentos[indexSelected].InvertExpandState();

                UpdateExpandedGroups();
            }
            catch (Exception) { }
        }

        public void OpenResumo(object sender)
        {
            // This is written through the field, so no property change is raised; the summary page
            // receives this whole view model and reads the selection from it.
            eventoSelecionado = sender as Palestra;
            _navigationService.PushAsyncInDetailPage(new PalestraResumoPage(this));
        }

        public void OpenAnotacao(object sender)
        {
            Palestra palestra = sender as Palestra;
            _navigationService.PushAsyncInDetailPage(new AnotacaoPage(palestra));
        }

        public async void OpenAvaliacao(object sender)
        {
            Palestra palestra = sender as Palestra;
            await _navigationService.PushAsyncInDetailPage(new AvaliarPage(palestra));
        }

        public async void RemoverPalestra(object sender)
        {
            try
            {
                // Busy is set before the confirmation; answering no returns early and the finally
                // clears it.
                IsBusy = true;
                var result = await _messageService.ShowQuestion("Atenção", "Deseja mesmo excluir esse evento da sua agenda ?", "Sim", "Não");
                if (!result) return;

                Palestra palestra = sender as Palestra;
                await App.Api.RemoverAgendamentoPalestra(palestra);
                // The flag is cleared only after the server call succeeds, so a failed removal
                // leaves the talk shown.
                palestra.IsAgendado = false;

                UpdateExpandedGroups();
                await _messageService.NotifyAsync("", "Agendamento removido");
            }
            catch (Exception)
            {
                IsBusy = false;
                await _messageService.NotifyAsync("Ops!", "Houve uma falha ao remover a palestra da agenda. Por favor, tente novamente.");
            }
            finally
            {
                IsBusy = false;
            }
        }

    }
}
