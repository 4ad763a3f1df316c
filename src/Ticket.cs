/*
 * Sends POS requests as JSON WebMessage objects through SocketManager, each pairing a POSType with
 * its data. Send is started but not awaited, so each method returns before sending completes. Get
 * and GetComandas return an empty list every time.
 */
using GalroTo.Models;
using Newtonsoft.Json;

namespace GalroTo
{
    public static class Ticket
    {
        public static List<ComandaModel> Get(int status)
        {
            SocketManager.Send(JsonConvert.SerializeObject(new WebMessage()
            {
                Type = POSType.GetTickets,
                Data = status
            }));
            
            return [];
        }

        public static void Done(ComandaModel model)
        {
            SocketManager.Send(JsonConvert.SerializeObject(new WebMessage()
            {
                Type = POSType.DoneTicket,
                Data = model
            }));
        }
        
        public static void ItemStatus(InventaryModel model)
        {
            SocketManager.Send(JsonConvert.SerializeObject(new WebMessage()
            {
                Type = POSType.ItemStatusTicket,
                Data = model
            }));
        }

        public static List<ComandasModel> GetComandas()
        {
            // Default JsonConvert settings are used, so the null Data is written out as null
            // rather than dropped.
            SocketManager.Send(JsonConvert.SerializeObject(new WebMessage()
            {
                Type = POSType.GetComandas,
                Data = null
            }));
            
            return [];
        }

        public static void SetComanda()
        {
            // Reads SettingManager.Settings, so SettingManager.Load must have run first.
            SocketManager.Send(JsonConvert.SerializeObject(new WebMessage()
            {
                Type = POSType.SetComanda,
                Data = SettingManager.Settings.comanda
            }));
        }

    }
}
