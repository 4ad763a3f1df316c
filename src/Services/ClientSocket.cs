using System.Net.WebSockets;
using System.Text;
using Avalonia.Threading;
using GalroTo.Models;
using GalroTo.ViewModels;
using GalroTo.Views;
using Newtonsoft.Json.Linq;

namespace GalroTo.Services
{
    /// <summary>
    /// WebSocket connection to the POS server. Each message received is handed to the screen that
    /// handles its type, on the UI thread.
    /// </summary>
    public class ClientSocket
    {
        /// <summary>
        /// A ClientWebSocket can be connected only once, so a failed connect leaves this instance
        /// unusable, and retrying needs a new ClientSocket.
        /// </summary>
        private readonly ClientWebSocket ws = new();
        private readonly Uri uri;

        public bool IsConnected { get => ws.State == WebSocketState.Open; }

        public ClientSocket(string host)
        {
            uri = new Uri("ws://" + host + ":21021/TeltelinPOS");
        }

        public async Task<bool> ConnectAsync()
        {
            try
            {
                // Any failure of the handshake is reported as false instead of being thrown to the
                // caller.
                await ws.ConnectAsync(uri, CancellationToken.None);
            }
            catch (Exception)
            {
                return false;
            }

            // The receive loop starts only after the handshake and runs on the thread pool for the
            // socket's lifetime. Nothing awaits it.
            _ = Task.Run(Receive);
            return true;
        }

        public async Task SendAsync(string data)
        {
            // Sent as one complete text frame. Callers must not overlap sends, because
            // ClientWebSocket allows only one send in progress at a time.
            await ws.SendAsync(Encoding.UTF8.GetBytes(data), WebSocketMessageType.Text, true, CancellationToken.None);
        }

        private async Task Receive()
        {
            var buffer = new byte[8192];

            try
            {
                while (ws.State == WebSocketState.Open)
                {
                    // A fresh stream per message collects reads until EndOfMessage. For example, a
                    // 20000-byte message arrives in three reads of up to 8192 bytes and is decoded
                    // whole.
                    using var message = new MemoryStream();
                    WebSocketReceiveResult result;
                    do
                    {
                        result = await ws.ReceiveAsync(buffer, CancellationToken.None);
                        message.Write(buffer, 0, result.Count);
                    } while (!result.EndOfMessage);

                    // A close frame ends the loop without being parsed.
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        break;
                    }

                    // Text that parses to null, such as an empty message, is skipped.
                    var web = Encoding.UTF8.GetString(message.ToArray()).FromSafeJson<WebMessage>();
                    if (web != null)
                    {
                        // Handle touches view models and controls, so it is queued to the UI
                        // thread. Posting keeps messages in their arrival order.
                        Dispatcher.UIThread.Post(() => Handle(web));
                    }
                }
            }
            catch (WebSocketException) { }
        }

        private static void Handle(WebMessage message)
        {
            // Data arrives as an untyped JToken and is converted per message type. The
            // null-forgiving casts expect every type below except DoneSend to carry Data.
            var data = message.Data as JToken;

            // Message types not listed here are ignored.
            switch (message.Type)
            {
                case POSType.GetTickets:
                    KitchenViewModel.Instance?.setTickets(data!.ToObject<List<ComandaModel>>()!);
                    break;
                case POSType.GetTicket:
                    KitchenViewModel.Instance?.setTicket(data!.ToObject<ComandaModel>()!);
                    break;
                case POSType.DoneSend:
                    KitchenViewModel.Instance?.setDone();
                    break;
                case POSType.NewTicket:
                    KitchenViewModel.Instance?.newTicket(data!.ToObject<ComandaModel>()!);
                    break;
                case POSType.TicketDelete:
                    KitchenViewModel.Instance?.onTicketDelete(data!.ToObject<ComandaModel>()!);
                    break;
                case POSType.SetComanda:
                    KitchenViewModel.Instance?.onSetComanda(data!.ToObject<ComandasModel>()!);
                    break;
                case POSType.GetComandas:
                    SettingsDialog.Instance?.onGetComandas(data!.ToObject<List<ComandasModel>>()!);
                    break;
            }
        }
    }
}
