// Stand-in for the POS server, which can't be had here: a WebSocket server on port 21021, path
// /TeltelinPOS, that keeps the comandas and tickets of data.json and answers the kitchen display's
// messages. Usage: PosServer <bind address>. Standard input takes "new <ticket json>" and
// "delete <id>". It runs on .NET's HttpListener: websocket-sharp's WebSocketServer drops a
// connection whose first message comes in while it is still opening it (it calls
// Delegate.BeginInvoke, which .NET doesn't support), and the display sends at once.
using System.Net;
using System.Net.WebSockets;
using System.Text;
using GalroTo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

var store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")))!;
foreach (var ticket in store.tickets.Where(x => x.date == default))
{
    ticket.date = DateTime.Now;
}

var bind = args.Length > 0 ? args[0] : "127.0.0.1";
var listener = new HttpListener();
listener.Prefixes.Add($"http://{(bind == "0.0.0.0" ? "+" : bind)}:21021/TeltelinPOS/");
listener.Start();
var displays = new List<Display>();
_ = Task.Run(Accept);
Console.WriteLine($"listening on ws://{bind}:21021/TeltelinPOS");

string? line;
while ((line = Console.ReadLine()) != null)
{
    var parts = line.Trim().Split(' ', 2);

    lock (store)
    {
        StoredTicket? ticket;
        POSType type;

        if (parts[0] == "new" && parts.Length == 2)
        {
            ticket = JsonConvert.DeserializeObject<StoredTicket>(parts[1])!;
            if (ticket.date == default) { ticket.date = DateTime.Now; }
            store.tickets.RemoveAll(x => x.id == ticket.id);
            store.tickets.Add(ticket);
            type = POSType.NewTicket;
        }
        else if (parts[0] == "delete" && parts.Length == 2 && int.TryParse(parts[1], out var id))
        {
            ticket = store.tickets.FirstOrDefault(x => x.id == id);
            if (ticket != null) { store.tickets.Remove(ticket); }
            type = POSType.TicketDelete;
        }
        else
        {
            Console.WriteLine("usage: new <ticket json> | delete <id>");
            continue;
        }

        if (ticket == null)
        {
            Console.WriteLine("no such ticket");
            continue;
        }

        List<Display> targets;
        lock (displays) { targets = displays.Where(x => x.comanda == ticket.comanda).ToList(); }
        foreach (var display in targets)
        {
            display.Reply(type, ticket);
        }
        Console.WriteLine($"{type} {ticket.id} sent to {targets.Count} display(s)");
    }
}

listener.Stop();

async Task Accept()
{
    while (listener.IsListening)
    {
        var context = await listener.GetContextAsync();
        if (!context.Request.IsWebSocketRequest)
        {
            context.Response.StatusCode = 400;
            context.Response.Close();
            continue;
        }

        var display = new Display((await context.AcceptWebSocketAsync(null)).WebSocket, store);
        lock (displays) { displays.Add(display); }
        _ = Task.Run(async () =>
        {
            await display.Serve();
            lock (displays) { displays.Remove(display); }
        });
    }
}

/// <summary>
/// One display's connection. It remembers the comanda that the display chose.
/// </summary>
class Display(WebSocket socket, Store store)
{
    public int? comanda;

    public void Reply(POSType type, object? data)
    {
        try
        {
            socket.SendAsync(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { Type = type, Data = data })), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
        }
        catch (AggregateException) { }
    }

    public async Task Serve()
    {
        var buffer = new byte[8192];
        var message = new MemoryStream();

        try
        {
            while (socket.State == WebSocketState.Open)
            {
                var result = await socket.ReceiveAsync(buffer, CancellationToken.None);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
                    break;
                }

                message.Write(buffer, 0, result.Count);
                if (!result.EndOfMessage) { continue; }

                var text = Encoding.UTF8.GetString(message.ToArray());
                message.SetLength(0);
                lock (store) { Handle(JObject.Parse(text)); }
            }
        }
        catch (WebSocketException) { }

        socket.Dispose();
    }

    private void Handle(JObject message)
    {
        var type = (POSType)message.Value<int>("Type");
        var data = message["Data"];

        switch (type)
        {
            case POSType.SetComanda:
                comanda = data?.Value<int>("id");
                var found = store.comandas.FirstOrDefault(x => x.id == comanda);
                if (found != null) { Reply(POSType.SetComanda, found); }
                break;
            case POSType.GetTickets:
                var status = data!.Value<int>();
                Reply(POSType.GetTickets, store.tickets.Where(x => x.comanda == comanda && x.status == status).ToList());
                break;
            case POSType.GetComandas:
                Reply(POSType.GetComandas, store.comandas);
                break;
            case POSType.DoneTicket:
                var ticket = store.tickets.FirstOrDefault(x => x.id == data!.Value<int>("id"));
                if (ticket != null) { ticket.status = data!.Value<int>("status"); }
                Reply(POSType.DoneSend, null);
                break;
            case POSType.ItemStatusTicket:
                var dish = store.tickets.SelectMany(x => x.items).FirstOrDefault(x => x.id == data!.Value<int>("id"));
                if (dish != null) { dish.status = data!.Value<bool>("status"); }
                break;
        }
    }
}

class Store
{
    public List<StoredComanda> comandas { get; set; } = [];
    public List<StoredTicket> tickets { get; set; } = [];
}

class StoredComanda
{
    public int id { get; set; }
    public string name { get; set; } = string.Empty;
}

class StoredTicket
{
    public int id { get; set; }
    public int comanda { get; set; }
    public int order { get; set; }
    public string name { get; set; } = string.Empty;
    public DateTime date { get; set; }
    public int status { get; set; }
    public List<StoredDish> items { get; set; } = [];
}

class StoredDish
{
    public int id { get; set; }
    public string name { get; set; } = string.Empty;
    public int count { get; set; }
    public List<string> variantes { get; set; } = [];
    public string anotation { get; set; } = string.Empty;
    public bool status { get; set; }
}
