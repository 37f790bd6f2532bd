// Stand-in for the events web API the app calls: an ASP.NET Core minimal API, seeded from
// seed.json beside it, that keeps its state in memory while it runs. Start it with
// --urls http://127.0.0.1:PORT and point the app's EVENTS_API_URL at that address.
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.ClearProviders();
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
var app = builder.Build();

var json = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")), json);
var state = new object();
var tokens = new ConcurrentDictionary<string, string>();
var agendamentos = new HashSet<(string ParticipanteId, int PalestraId)>();

Participante PorCpf(string cpf) => seed.Participantes.FirstOrDefault(p => p.Username == cpf);

// The talks grouped by day, as the app reads them: [{Data, Palestras}]; a participant's own
// bookings come marked IsAgendado.
object PorDia(IEnumerable<Palestra> palestras, bool agendadas = false) => palestras
    .GroupBy(p => DateTime.Today.AddDays(p.Dia))
    .OrderBy(g => g.Key)
    .Select(g => new
    {
        Data = g.Key,
        Palestras = g.Select(p => new
        {
            p.Id, p.Nome, p.Resumo, p.Horario, IsAgendado = agendadas,
            Palestrantes = p.Palestrantes.Select(id => seed.Participantes.First(x => x.Id == id).Perfil())
        })
    }).ToList();

IEnumerable<Palestra> TodasPalestras() => seed.Eventos.SelectMany(e => e.Palestras);

// Every endpoint but login and registrar wants a bearer token that login handed out.
app.Use(async (context, next) =>
{
    var path = context.Request.Path.Value.ToLowerInvariant();
    var header = context.Request.Headers.Authorization.ToString();
    if (!path.StartsWith("/api/account/") && !(header.StartsWith("Bearer ") && tokens.ContainsKey(header.Substring(7))))
    {
        context.Response.StatusCode = 401;
        return;
    }
    await next();
});

app.MapPost("/api/Account/login", (JsonObject body) =>
{
    var participante = PorCpf((string)body["Username"]);
    if (participante?.Senha == null || participante.Senha != (string)body["Password"])
        return Results.StatusCode(401);
    var token = Guid.NewGuid().ToString("N");
    tokens[token] = participante.Id;
    return Results.Json(new { AccessToken = token, Profile = JsonSerializer.Serialize(participante.Perfil()) });
});

app.MapPost("/api/Account/registrar", (JsonObject body) =>
{
    var participante = PorCpf((string)body["Username"]);
    if (participante == null)
        return Results.Json(new { Message = "CPF não encontrado entre os participantes do evento." }, statusCode: 404);
    participante.Senha = Random.Shared.Next(100000, 1000000).ToString();
    Console.WriteLine($"[e-mail para {participante.Email}] Sua nova senha: {participante.Senha}");
    return Results.Json(new { Message = $"Uma nova senha foi enviada para o e-mail {participante.Email}." });
});

app.MapGet("/api/participante", () =>
    seed.Participantes.GroupBy(p => p.Empresa).Select(g => new { Participantes = g.Select(p => p.Perfil()) }));

app.MapGet("/api/patrocinador", () => seed.Patrocinadores);

app.MapGet("/api/patrocinadores/tipopatrocinador", () => seed.TiposPatrocinador);

app.MapPost("/api/participantes/updateProfile", (Participante perfil) =>
{
    var participante = seed.Participantes.FirstOrDefault(p => p.Id == perfil.Id);
    if (participante == null)
        return Results.NotFound();
    lock (state)
    {
        participante.Nome = perfil.Nome;
        participante.Email = perfil.Email;
        participante.Telefone = perfil.Telefone;
        participante.Cargo = perfil.Cargo;
        participante.Empresa = perfil.Empresa;
        participante.Site = perfil.Site;
        participante.ImageBase64 = perfil.ImageBase64;
    }
    return Results.Ok();
});

app.MapPost("/api/Eventos", (string pNome) =>
{
    var evento = seed.Eventos.FirstOrDefault(e => e.Nome == pNome);
    return Results.Json(evento == null ? null : new { evento.Id, evento.Nome });
});

app.MapGet("/api/palestras/evento/{id:int}", (int id) =>
{
    var evento = seed.Eventos.FirstOrDefault(e => e.Id == id);
    return evento == null ? Results.NotFound() : Results.Json(PorDia(evento.Palestras));
});

app.MapPost("/api/palestras/agendar", (JsonObject body) =>
{
    lock (state)
        agendamentos.Add(((string)body["Username"], (int)body["Palestra"]["Id"]));
    return Results.Ok();
});

app.MapPost("/api/palestras/agenda/remover", (JsonObject body) =>
{
    lock (state)
        agendamentos.Remove(((string)body["Username"], (int)body["Palestra"]["Id"]));
    return Results.Ok();
});

app.MapGet("/api/palestras/participante/{id}", (string id) =>
{
    lock (state)
        return PorDia(TodasPalestras().Where(p => agendamentos.Contains((id, p.Id))), true);
});

app.MapPost("/api/palestras/enviarPergunta", (JsonObject pergunta) =>
{
    Console.WriteLine($"[pergunta de {pergunta["Nome"]} <{pergunta["Email"]}> sobre '{pergunta["NomePalestra"]}'] {pergunta["Pergunta"]}");
    return Results.Ok();
});

app.MapPost("/api/Avaliacoes", (Avaliacao avaliacao) =>
{
    lock (state)
    {
        seed.Avaliacoes.RemoveAll(a => a.UserName == avaliacao.UserName && a.PalestraId == avaliacao.PalestraId);
        if (avaliacao.Id == Guid.Empty)
            avaliacao.Id = Guid.NewGuid();
        seed.Avaliacoes.Add(avaliacao);
    }
    return Results.Ok();
});

app.MapPost("/api/avaliacoes/single", (JsonObject body) =>
{
    lock (state)
        return Results.Json(seed.Avaliacoes.FirstOrDefault(a => a.UserName == (string)body["Username"] && a.PalestraId == (int)body["Palestra"]));
});

app.MapGet("/api/avaliacoes/palestra/{id:int}", (int id) =>
{
    lock (state)
        return seed.Avaliacoes.Where(a => a.PalestraId == id).Select(a => new
        {
            Avaliacao = a,
            Participante = seed.Participantes.Where(p => p.Username == a.UserName).Select(p => p.Perfil()).ToList()
        }).ToList();
});

app.Run();

class Seed
{
    public List<Participante> Participantes { get; set; }
    public List<Evento> Eventos { get; set; }
    public List<TipoPatrocinador> TiposPatrocinador { get; set; }
    public List<Patrocinador> Patrocinadores { get; set; }
    public List<Avaliacao> Avaliacoes { get; set; }
}

class Participante
{
    public string Id { get; set; }
    public string Username { get; set; }
    /// <summary>
    /// Null until first access gives one.
    /// </summary>
    public string Senha { get; set; }
    public string Nome { get; set; }
    public string Email { get; set; }
    public string Telefone { get; set; }
    public string Cargo { get; set; }
    public string Empresa { get; set; }
    public string Site { get; set; }
    public string ImageBase64 { get; set; }
    public string MiniCurriculo { get; set; }

    /// <summary>
    /// The participant as the app sees it, without the password.
    /// </summary>
    public object Perfil() => new { Id, Username, Nome, Email, Telefone, Cargo, Empresa, Site, ImageBase64, MiniCurriculo };
}

class Evento
{
    public int Id { get; set; }
    public string Nome { get; set; }
    public List<Palestra> Palestras { get; set; }
}

class Palestra
{
    public int Id { get; set; }
    public string Nome { get; set; }
    public string Resumo { get; set; }
    /// <summary>
    /// The talk's day, in days from today, so the programme always lies ahead.
    /// </summary>
    public int Dia { get; set; }
    public TimeSpan Horario { get; set; }
    /// <summary>
    /// The speakers' participant ids.
    /// </summary>
    public List<string> Palestrantes { get; set; }
}

class TipoPatrocinador
{
    public string Nome { get; set; }
}

class Patrocinador
{
    public string Nome { get; set; }
    public TipoPatrocinador TipoPatrocinador { get; set; }
}

class Avaliacao
{
    public Guid Id { get; set; }
    public string Observacao { get; set; }
    public int Nota { get; set; }
    public string UserName { get; set; }
    public int PalestraId { get; set; }
}
