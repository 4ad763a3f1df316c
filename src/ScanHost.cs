/*
 * Probes one host for a WebSocket endpoint on port 21021 at a fixed path and passes the host
 * string to CallBack if the connection opens. Open, error and close each end in Dispose, which
 * closes the socket and marks the instance disposed.
 */
using WebSocketSharp;
using System.Net;
using HttpStatusCode = System.Net.HttpStatusCode;
using ErrorEventArgs = WebSocketSharp.ErrorEventArgs;

namespace GalroTo
{
    public class ScanHost : IDisposable
    {
        private WebSocket ws;
        private string host;
        public EventHandler<object>? CallBack;
        protected bool Disposed { get; private set; }
        private int port = 21021;

        public ScanHost(string host)
        {
            this.host = host;

            ws = new WebSocket("ws://" + host + ":" + port + "/TeltelinPOS");
            ws.OnOpen += Ws_OnOpen;
            ws.OnError += Ws_OnError;
            ws.OnClose += Ws_OnClose;
        }

        private void Ws_OnOpen(object sender, EventArgs e)
        {
            if (CallBack != null)
            {
                // CallBack gets a null sender and the host string as its argument, and the socket
                // is closed right after, so nothing is sent over it.
                CallBack(null, this.host);
            }

            this.Dispose();
        }

        public async Task TryConnect()
        {
            try
            {
                // Exceptions thrown while connecting are swallowed, so a caller learns of success
                // only through CallBack.
                ws.Connect();
            }
            catch (Exception ex)
            {

            }
        }

        private void Ws_OnError(object sender, ErrorEventArgs e)
        {
            this.Dispose();
        }

        private void Ws_OnClose(object sender, CloseEventArgs e)
        {
            this.Dispose();
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            ws.Close();
            this.Disposed = true;
        }
    }
}
