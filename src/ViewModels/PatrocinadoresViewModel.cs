/*
 * Loads sponsor types and sponsors from the API and groups the sponsors under their type's name.
 * The grouped collection is built locally and assigned to Patrocinadores once, so the view
 * receives a single property change.
 */
using EVTANEX.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace EVTANEX.ViewModels
{
    class PatrocinadoresViewModel : BaseViewModel
    {
        private IList<TipoPatrocinador> tiposPatrocinadores;

        private ObservableCollection<ListGroupItem<Patrocinador>> patrocinadores;
        public ObservableCollection<ListGroupItem<Patrocinador>> Patrocinadores
        {
            get => patrocinadores;
            set => SetProperty(ref patrocinadores, value);
        }

        public PatrocinadoresViewModel()
        {
            // The load is queued on the main thread, not run inline, so the constructor returns
            // before any API call.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(()=>
            {
                LoadItens();
            });
        }

        async void LoadItens()        
        {
            try
            {
                IsBusy = true;
                ObservableCollection<ListGroupItem<Patrocinador>> newPatrocinadores = new ObservableCollection<ListGroupItem<Patrocinador>>();

                tiposPatrocinadores = await App.Api.GetAllTiposPatrocinadores();

                IList<Patrocinador> patrocinadores = await App.Api.GetAllPatrocinador();

                foreach (var tipoPatrocinador in tiposPatrocinadores)
                {
                    ListGroupItem<Patrocinador> grupo = new ListGroupItem<Patrocinador>() { Key = tipoPatrocinador.Nome };

                    // Sponsors join a group by equality of their type's name. A sponsor whose type
                    // is named "Ouro" lands in the "Ouro" group. A type with no sponsors still
                    // yields an empty group.
                    var itensDoGrupo = patrocinadores.Where(x => x.TipoPatrocinador.Nome.Equals(tipoPatrocinador.Nome)).ToList();

                    foreach (var patrocinador in itensDoGrupo)
                        grupo.Add(patrocinador);

                    newPatrocinadores.Add(grupo);
                }

                Patrocinadores = newPatrocinadores;
            }
            catch
            {
                IsBusy = false;
                await _messageService.NotifyAsync("", "Desculpe, mas houve uma falha ao carregar a lista de patrocinadores. Por favor tente novamente");
            }
            finally
            {
                IsBusy = false;
            }
        }

        
    }
}
