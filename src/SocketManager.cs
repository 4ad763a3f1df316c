/*
 * Holds one shared ClientSocket. Init must run before Connect or Send, and calling Init again
 * replaces the earlier socket; IsConnected reads false until Init has run.
 */
using System.Net.WebSockets;
using Newtonsoft.Json;
using GalroTo.Services;

namespace GalroTo
{
    public static class SocketManager
    {
        private static ClientSocket? ws { get; set; }
        public static bool IsConnected { get => ws?.IsConnected ?? false; }

        public static void Init(string host)
        {
            ws = new ClientSocket(host);
        }

        public static async Task<bool>Connect()
        {
            return await ws.ConnectAsync();
        }

        public static async Task Send(string data)
        {
            await ws!.SendAsync(data);
        }
    }
}
