/*
 * Wraps the events web API over one shared HttpClient. Each method builds a URL from baseUrl,
 * sends a JSON body or a bare GET, and throws on a failed status. It then maps the JSON reply with
 * Newtonsoft onto the model types. Login stores the returned Token and sets a bearer Authorization
 * header on that client, so every call made after it carries the header. Several list endpoints
 * answer with groups, which are flattened into one list in group order. Methods that read
 * App.Profile expect it to be set before they are called.
 */
using EVTANEX.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace EVTANEX.Services
{
    public class Api : IApi
    {
        /// <summary>
        /// Created once in the constructor and shared by every call. Default headers set on it,
        /// such as the bearer header from Login, apply to all later requests.
        /// </summary>
        protected HttpClient Client { get; private set; }

        /// <summary>
        /// The events web API's address, from EVENTS_API_URL when it is set.
        /// </summary>
        private readonly string baseUrl = (Environment.GetEnvironmentVariable("EVENTS_API_URL") ?? "https://eventsapi.example/").TrimEnd('/') + "/";

        public Api()
        {
            Client = this.CreateHttpClient();
        }
        /// <summary>
        /// Last successful login reply. Only Login sets it, and its AccessToken and Profile are
        /// read right after being stored.
        /// </summary>
        private Token token;

        private HttpClient CreateHttpClient()
        {
            var httpClient = new HttpClient
            {
                BaseAddress = new Uri(baseUrl),
                MaxResponseContentBufferSize = 512 * 1000 * 1000
            };
            // Added to the client's defaults, so this Accept value goes out with every request,
            // including the JSON posts.
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/x-www-form-urlencoded"));
            return httpClient;
        }

        /// <summary>
        /// Posts the username and password as JSON to the login endpoint. It keeps the token reply
        /// and returns the participant profile embedded in it.
        /// </summary>
        public async Task<Participante> Login(User user)
        {
            try
            {
                var requestParams = new Dictionary<string, string>()
                {
                      { "Username", user.Username }, // O usuário que quer autenticar no webservice.
                      { "Password", user.Password }, // A senha do usuário.
                };
                // Transforma o objeto recebido em formato JSON
                var result = JsonConvert.SerializeObject(requestParams);

                // Transforma o dado em um conteúdo do método HTTP
                var content = new StringContent(result, Encoding.UTF8, "application/json");

                // Chama o método HTTP POST passando a URI e o conteúdo
                var response = await Client.PostAsync(new Uri($"{baseUrl}api/Account/login"), content);
                // A 401 is kept apart from other failures so callers can catch
                // UnauthorizedAccessException for a rejected login. Any other non-success status
                // throws a plain Exception with no message.
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    throw new UnauthorizedAccessException();
                }
                else if (!response.IsSuccessStatusCode)
                {
                    throw new Exception();
                }
                var responseResult = await response.Content.ReadAsStringAsync();
                // Parsing into a JObject first makes a non-object body, such as an array or
                // invalid JSON, throw before the Token mapping.
                JObject json = JObject.Parse(responseResult);
                token = JsonConvert.DeserializeObject<Token>(json.ToString());

                // Replaces any earlier Authorization header, so a second Login switches the
                // identity used by every later request.
                Client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", this.token.AccessToken);

                // Profile holds the participant as a JSON string nested inside the token reply,
                // which is why it needs a second deserialization.
                var usuario = JsonConvert.DeserializeObject<Participante>(this.token.Profile);

                return usuario;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public async Task<IList<Participante>> GetAllParticipante()
        {
            var url = $"{baseUrl}api/participante";
            var response = await this.Client.GetAsync(url);
            if (!response.IsSuccessStatusCode)
            {
                throw new Exception(response.StatusCode.ToString());
            }

            var responseResult = await response.Content.ReadAsStringAsync();

            // The reply is an array of groups, each with a Participantes array; groups [[a, b],
            // [c]] become [a, b, c]. An empty array yields an empty list, and a group without
            // Participantes throws.
            var grupos = JsonConvert.DeserializeObject<JObject[]>(responseResult);

            IList<Participante> participantes = new List<Participante>();
            foreach (var item in grupos)
            {
                var participantesDoGrupo = JsonConvert.DeserializeObject<IList<Participante>>(item["Participantes"].ToString());

                participantes = participantes.Concat(participantesDoGrupo).ToList();
            }
            return participantes;
        }

        public async Task<IList<Patrocinador>> GetAllPatrocinador()
        {
            string url = $"{baseUrl}api/patrocinador";
            var response = await this.Client.GetAsync(url);
            if (!response.IsSuccessStatusCode)
            {
                throw new Exception(response.StatusCode.ToString());
            }

            var responseResult = await response.Content.ReadAsStringAsync();

            // Deserialized straight from the body, so a body of JSON null yields null rather than
            // an empty list.
            return JsonConvert.DeserializeObject<IList<Patrocinador>>(responseResult);
        }

        public async Task<IList<TipoPatrocinador>> GetAllTiposPatrocinadores()
        {
            string url = $"{baseUrl}api/patrocinadores/tipopatrocinador";
            var response = await this.Client.GetAsync(url);
            if (!response.IsSuccessStatusCode)
            {
                throw new Exception(response.StatusCode.ToString());
            }

            var responseResult = await response.Content.ReadAsStringAsync();

            return JsonConvert.DeserializeObject<IList<TipoPatrocinador>>(responseResult);
        }

        /// <summary>
        /// Posts only the username to the registration endpoint and returns the server's Message
        /// text. A failed status throws UnauthorizedAccessException carrying that same text.
        /// </summary>
        public async Task<string> SolicitarAcesso(User user)
        {
            try
            {
                var requestParams = new Dictionary<string, string>()
                {
                      { "Username", user.Username }
                };
                // Transforma o objeto recebido em formato JSON
                var result = JsonConvert.SerializeObject(requestParams);

                // Transforma o dado em um conteúdo do método HTTP
                var content = new StringContent(result, Encoding.UTF8, "application/json");

                var requestUri = $"{baseUrl}api/Account/registrar";

                HttpResponseMessage response = await Client.PostAsync(requestUri, content);

                // The body is read before the status is checked because its Message field is
                // needed both for the success result and for the failure exception.
                var stringResponse = response.Content.ReadAsStringAsync().Result;

                JObject jsonResponse = JObject.Parse(stringResponse);

                // If the reply has no Message, GetValue returns null and ToString throws. The
                // general catch below then turns that into the fixed communication-failure
                // message.
                string message = jsonResponse.GetValue("Message").ToString();

                if (!response.IsSuccessStatusCode)
                {
                    throw new UnauthorizedAccessException(message);
                }
                return message;

            }
            catch (UnauthorizedAccessException)
            {
                // Rethrown as is, so callers still see the server's message. Every other error,
                // including network and parse failures, is replaced below.
                throw;
            }
            catch (Exception)
            {
                throw new Exception("Houve uma falha na comunicação com o servidor");
            }

        }

        /// <summary>
        /// Uses the same registration endpoint and payload as SolicitarAcesso, so both return the
        /// server's Message in the same way.
        /// </summary>
        public async Task<string> RecuperarAcesso(User user)
        {
            return await this.SolicitarAcesso(user);
        }

        /// <summary>
        /// Sends the whole Participante as JSON. Only the status is checked; the reply body is
        /// ignored.
        /// </summary>
        public async Task UpdateProfile(Participante pProfile)
        {
            try
            {
                // Transforma o objeto recebido em formato JSON
                var result = JsonConvert.SerializeObject(pProfile);

                // Transforma o dado em um conteúdo do método HTTP
                var content = new StringContent(result, Encoding.UTF8, "application/json");

                var requestUri = $"{baseUrl}api/participantes/updateProfile";

                var uri = new Uri(requestUri);

                HttpResponseMessage response = await Client.PostAsync(uri, content);
                if (!response.IsSuccessStatusCode)
                {
                    throw new Exception();
                }

            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Makes two requests. GetEventoByName first resolves the event by name, and its
        /// ArgumentNullException passes through when no event comes back. The event's talks are
        /// then fetched by its Id.
        /// </summary>
        public async Task<ICollection<Palestra>> GetAllPalestraByEvento(string pNomeEvento)
        {
            try
            {
                var evento = await this.GetEventoByName(pNomeEvento);

                var url = $"{baseUrl}api/palestras/evento/{evento.Id}";

                var response = await Client.GetAsync(url);
                if (!response.IsSuccessStatusCode)
                {
                    throw new Exception(response.StatusCode.ToString());
                }

                var responseResult = await response.Content.ReadAsStringAsync();

                // The reply groups talks by day: each group has a Data date and a Palestras array.
                var grupos = JsonConvert.DeserializeObject<JObject[]>(responseResult);
                ICollection<Palestra> palestras = new List<Palestra>();
                foreach(var item in grupos){
                    var data = item.Value<DateTime>("Data");
                    var palestrasDoDia = JsonConvert.DeserializeObject<IList<Palestra>>(item["Palestras"].ToString());
                    // Talks are sorted by Horario only within their own day, and groups keep the
                    // server's order. For example, groups [D2: Horario 10, 8] and [D1: Horario 9]
                    // give 8, 10, 9.
                    var palestrasOrdenadas = palestrasDoDia.OrderBy(x => x.Horario).ToList();
                    // All is used only to visit every talk and copy the group's Data onto it. The
                    // lambda always returns true, so no element is skipped.
                    palestrasOrdenadas.All(x => {
                       x.Data = data;
                       return true;
                    });

                    palestras = palestras.Concat(palestrasOrdenadas).ToList();
                }



                return palestras;

            }
            catch (ArgumentNullException w)
            {
                throw w;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Sends a POST with no body, the name going in the query string; a failed status throws,
        /// and a body that deserializes to null ends as ArgumentNullException.
        /// </summary>
        public async Task<Evento> GetEventoByName(string pNome)
        {
            try
            {
                var url = $"{baseUrl}api/Eventos?pNome={pNome}";

                var response = await Client.PostAsync(url, null);
                if (!response.IsSuccessStatusCode)
                {
                    throw new Exception(response.StatusCode.ToString());
                }

                var responseResult = await response.Content.ReadAsStringAsync();
                var evento = JsonConvert.DeserializeObject<Evento>(responseResult);
                if (evento == null)
                {
                    throw new ArgumentNullException();
                }
                return evento;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Posts the asker's Nome and Email from pProfile along with the talk's Nome and the
        /// question text. Nothing from the reply is read.
        /// </summary>
        public async Task SendPergunta(Palestra pPalestra, Participante pProfile, string Pergunta)
        {
            var requestParams = new Dictionary<string, string>()
                {
                      { "Nome", pProfile.Nome },
                      { "NomePalestra", pPalestra.Nome },
                      { "Pergunta", Pergunta },
                      { "Email", pProfile.Email }

                };
            var result = JsonConvert.SerializeObject(requestParams);

                // Transforma o dado em um conteúdo do método HTTP
            var content = new StringContent(result, Encoding.UTF8, "application/json");
            var url = $"{baseUrl}api/palestras/enviarPergunta";
            var uri = new Uri(url);

                var response = await Client.PostAsync(uri,content);
            if (!response.IsSuccessStatusCode)
            {
                throw new Exception();
            }

        }

        public async Task AgendarPalestra(Palestra palestra)
        {
            // The dynamic value type lets the whole Palestra be serialized as a nested object next
            // to the id. The Username key carries App.Profile.Id, so App.Profile must be set
            // before calling.
            var requestParams = new Dictionary<string, dynamic>()
                {
                      { "Username" , App.Profile.Id },
                      { "Palestra", palestra }
                };
            var result = JsonConvert.SerializeObject(requestParams);

            // Transforma o dado em um conteúdo do método HTTP
            var content = new StringContent(result, Encoding.UTF8, "application/json");
            var url = $"{baseUrl}api/palestras/agendar";
            var uri = new Uri(url);

            var response = await Client.PostAsync(uri, content);
            if (!response.IsSuccessStatusCode)
            {
                throw new Exception();
            }

        }

        /// <summary>
        /// Sends the same body shape as AgendarPalestra, but to the removal endpoint, so it depends
        /// on App.Profile in the same way.
        /// </summary>
        public async Task RemoverAgendamentoPalestra(Palestra palestra)
        {
            var requestParams = new Dictionary<string, dynamic>()
                {
                      { "Username" , App.Profile.Id },
                      { "Palestra", palestra }
                };
            var result = JsonConvert.SerializeObject(requestParams);

            // Transforma o dado em um conteúdo do método HTTP
            var content = new StringContent(result, Encoding.UTF8, "application/json");
            var url = $"{baseUrl}api/palestras/agenda/remover";
            var uri = new Uri(url);

            var response = await Client.PostAsync(uri, content);
            if (!response.IsSuccessStatusCode)
            {
                throw new Exception();
            }
        }

        /// <summary>
        /// Handles the same day-grouped reply as GetAllPalestraByEvento, but talks keep the
        /// server's order within each day instead of being sorted by Horario.
        /// </summary>
        public async Task<ICollection<Palestra>> GetAllPalestraAgendadas(string userId)
        {
            try
            {
                var url = $"{baseUrl}api/palestras/participante/{userId}";

                var response = await Client.GetAsync(url);
                if (!response.IsSuccessStatusCode)
                {
                    throw new Exception(response.StatusCode.ToString());
                }

                var responseResult = await response.Content.ReadAsStringAsync();

                var grupos = JsonConvert.DeserializeObject<JObject[]>(responseResult);
                IList<Palestra> palestras = new List<Palestra>();
                foreach (var item in grupos)
                {
                    var data = item.Value<DateTime>("Data");
                    var palestrasDoDia = JsonConvert.DeserializeObject<IList<Palestra>>(item["Palestras"].ToString());
                    palestrasDoDia.All(x => {
                        x.Data = data;
                        return true;
                    });

                    palestras = palestras.Concat(palestrasDoDia).ToList();
                }
                return palestras;

            }
            catch (ArgumentNullException w)
            {
                throw w;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Fetches all ratings of one talk by its Id and attaches each rating's author, taken from
        /// the same reply.
        /// </summary>
        public async Task<ICollection<Avaliacao>> GetAllAvaliacaoByPalestra(Palestra pPalestra)
        {
            try
            {


                var url = $"{baseUrl}api/avaliacoes/palestra/{pPalestra.Id}";

                var response = await Client.GetAsync(url);
                if (!response.IsSuccessStatusCode)
                {
                    throw new Exception(response.StatusCode.ToString());
                }

                var responseResult = await response.Content.ReadAsStringAsync();

                // Each item pairs an Avaliacao object with a Participante array. The rating's
                // Observacao, Nota and UserName fields map to Text, Rating and Username.
                var itens = JsonConvert.DeserializeObject<JObject[]>(responseResult);
                ICollection<Avaliacao> avaliacoes = new List<Avaliacao>();
                foreach (JObject item in itens)
                {
                    var avaliacaoString = item["Avaliacao"].ToString();

                    Avaliacao avaliacao = JsonConvert.DeserializeObject<Avaliacao>(avaliacaoString);
                    var participanteString = item["Participante"].ToString();

                    // Only the first participant is kept; an empty array leaves Participante null.
                    avaliacao.Participante = JsonConvert.DeserializeObject<Participante[]>(participanteString).FirstOrDefault();
                    avaliacoes.Add(avaliacao);
                }



                return avaliacoes;

            }
            catch (ArgumentNullException w)
            {
                throw w;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Unlike the public calls, this one does not check the status. The body is deserialized
        /// whatever the status is, and only a null result throws ArgumentNullException.
        /// </summary>
        private async Task<Participante> GetParticipanteByName(string nomeParticipante)
        {
            try
            {
                var requestParams = new Dictionary<string, string>()
                {
                      { "Username", nomeParticipante }
                };

                var result = JsonConvert.SerializeObject(requestParams);

                // Transforma o dado em um conteúdo do método HTTP
                var content = new StringContent(result, Encoding.UTF8, "application/json");
                //Chama o método HTTP POST passando a URI e o conteúdo
                var uri = new Uri($"{baseUrl}api/participantes/byname");
                var response = await Client.PostAsync(uri, content);

                var responseResult = await response.Content.ReadAsStringAsync();
                var participante = JsonConvert.DeserializeObject<Participante>(responseResult);
                if (participante == null)
                {
                    throw new ArgumentNullException();
                }
                return participante;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Serialization follows Avaliacao's opt-in attributes. Participante is therefore not sent,
        /// and PalestraId is read from Palestra, which must be set.
        /// </summary>
        public async Task SendAvaliacao(Avaliacao avaliacao)
        {

            var result = JsonConvert.SerializeObject(avaliacao);

            // Transforma o dado em um conteúdo do método HTTP
            var content = new StringContent(result, Encoding.UTF8, "application/json");
            var url = $"{baseUrl}api/Avaliacoes/";
            var uri = new Uri(url);

            var response = await Client.PostAsync(uri, content);
            if (!response.IsSuccessStatusCode)
            {
                throw new Exception();
            }
        }

        /// <summary>
        /// Looks up the current user's rating of one talk by App.Profile.Username and the talk's
        /// Id. A JSON null reply comes back as null, which callers must handle.
        /// </summary>
        public async Task<Avaliacao> GetSingleAvaliacao(Palestra palestra)
        {
            var requestParams = new Dictionary<string, dynamic> ()
                {
                      { "Username", App.Profile.Username },
                      { "Palestra", palestra.Id }
                };
            var result = JsonConvert.SerializeObject(requestParams);

            // Transforma o dado em um conteúdo do método HTTP
            var content = new StringContent(result, Encoding.UTF8, "application/json");
            var url = $"{baseUrl}api/avaliacoes/single";
            var uri = new Uri(url);
            var response = await Client.PostAsync(uri, content);
            if (!response.IsSuccessStatusCode){
                
                throw new Exception();
            }

            var jsonResult = await response.Content.ReadAsStringAsync();

            var avaliacao = JsonConvert.DeserializeObject<Avaliacao>(jsonResult);
            return avaliacao;
        }
    }
}
