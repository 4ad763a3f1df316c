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
                Type = WebEvent.LoadComandasByStatus,
                Data = status
            }));
            
            return [];
        }

        public static void Done(ComandaModel model)
        {
            SocketManager.Send(JsonConvert.SerializeObject(new WebMessage()
            {
                Type = WebEvent.EditComandaStatus,
                Data = model
            }));
        }
        
        public static void ItemStatus(InventaryModel model)
        {
            SocketManager.Send(JsonConvert.SerializeObject(new WebMessage()
            {
                Type = WebEvent.EditComandaItemStatus,
                Data = model
            }));
        }

        public static List<ComandasModel> GetComandas()
        {
            SocketManager.Send(JsonConvert.SerializeObject(new WebMessage()
            {
                Type = WebEvent.LoadComandas,
                Data = null
            }));
            
            return [];
        }

        public static void SetComanda()
        {
            SocketManager.Send(JsonConvert.SerializeObject(new WebMessage()
            {
                Type = WebEvent.SetComanda,
                Data = SettingManager.Settings.comanda
            }));
        }

    }
}
