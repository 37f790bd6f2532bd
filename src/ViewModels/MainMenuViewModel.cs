/*
 * Builds the side menu as three titled groups of items, each naming a page type, and turns taps
 * into navigation. The items are created once, in the constructor. A tap either asks the
 * navigation service for the login page or creates the target page by reflection and shows it as
 * the detail page. The edit command shows the profile edit page the same way.
 */
using EVTANEX.Models;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using System.Windows.Input;

namespace EVTANEX.ViewModels
{
    class MainMenuViewModel : BaseViewModel
    {
        /// <summary>
        /// Both are filled from the application resources "MainColor" and "MenuText". Because
        /// TryGetValue's result is ignored, a field stays null when its key is absent.
        /// </summary>
        private readonly object colorMain;
        private readonly object colorText;        

        public ObservableCollection<ListGroupItem<MainMenuItem>> MenuItems { get; set; }

        public ICommand EditCommand { get; private set; }

        public readonly string areaParticipante = "Área do Participante";
        public readonly string home = "Perfil";
        readonly string evento = "Sobre o Evento";        
        readonly string agenda = "Agenda";        
        readonly string programacao = "Programação";        
        readonly string patrocinadores = "Patrocinadores";        
        readonly string participantes = "Participantes";        
        readonly string extras = "Extras";        
        readonly string sobre = "Sobre";
        readonly string sair = "Sair";        

        public MainMenuViewModel()
        {
            EditCommand = new Command(EditParticipant);
            Application.Current.Resources.TryGetValue("MainColor", out colorMain);
            Application.Current.Resources.TryGetValue("MenuText", out colorText);
            LoadMenuItens();
        }

        void LoadMenuItens()
        {
            MenuItems = new ObservableCollection<ListGroupItem<MainMenuItem>>();

            var areaParticipanteGroup = new ListGroupItem<MainMenuItem>
                { 
                    new MainMenuItem
                    {
                        Title = home,
                        Icon = "icon_home_18dp.png",
                        TargetType = typeof(Views.PerfilPage)
                    },
                    new MainMenuItem
                    {
                        Title = agenda,
                        Icon = "icon_date_18dp.png",
                        TargetType = typeof(Views.AgendaPage)
                    }
                };

            var eventoGroup = new ListGroupItem<MainMenuItem>
            {
                new MainMenuItem
                {
                    Title = programacao,
                    Icon = "icon_schedule_18dp.png",
                    TargetType = typeof(Views.ListProgramacaoPage)
                },
                new MainMenuItem
                {
                    Title = patrocinadores,
                    Icon = "icon_person_18dp.png",
                    TargetType = typeof(Views.PatrocinadoresPage)
                },
                new MainMenuItem
                {
                    Title = participantes,
                    Icon = "icon_people_18dp.png",
                    TargetType = typeof(Views.ParticipantesPage)
                }
            };

            var menuExtra = new ListGroupItem<MainMenuItem>
            {
                new MainMenuItem
                {
                    Title = sobre,
                    Icon = "icon_info_18dp.png",
                    TargetType = typeof(Views.AboutPage)
                },
                new MainMenuItem
                {
                    Title = sair,
                    Icon = "icon_exit_18dp.png",
                    TargetType = typeof(Views.LoginPage)
                }
            };

            // Keys are set after the collection initializers, which only call Add. The groups are
            // then added in this order: participant area, event, extras.
            areaParticipanteGroup.Key = areaParticipante;
            eventoGroup.Key = evento;
            menuExtra.Key = extras;
            MenuItems.Add(areaParticipanteGroup);
            MenuItems.Add(eventoGroup);
            MenuItems.Add(menuExtra);
        }

        public void ItemTapped(ItemTappedEventArgs e)
        {
            var item = e.Item as MainMenuItem;

            // The exit item is matched by its target type instead of being constructed. Logging
            // out therefore goes through the navigation service's ToLogin, and no LoginPage is
            // placed in the detail area.
            if (item.TargetType == typeof(Views.LoginPage))
            {
                _navigationService.ToLogin();
                return;
            }

            // Every other target type needs a public parameterless constructor and must derive
            // from Page, otherwise CreateInstance or the cast throws. The title comes from the
            // menu item, so tapping "Agenda" opens an AgendaPage titled "Agenda".
            var page = (Page)Activator.CreateInstance(item.TargetType);
            page.Title = item.Title;
            _navigationService.ChangeDetailPage(page);
        }

        private void EditParticipant()
        {
            _navigationService.ChangeDetailPage(new Views.EditarPerfilPage());
        }
    }
}
