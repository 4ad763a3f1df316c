/*
 * Returns one IPv4 address per three-octet prefix found among the machine's interface addresses,
 * in the order the system lists them.
 */
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace GalroTo
{
    public static class AddressManager
    {
        public static List<string> Get()
        {
            List<string> _local_ips = [];

            foreach (NetworkInterface card in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (var item in card.GetIPProperties().UnicastAddresses)
                {
                    if (item.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        string _address = item.Address.ToString();
                        string prefix = _address.Substring(0, _address.LastIndexOf(".")) + ".";

                        if (_local_ips.Where(x => x.Substring(0, x.LastIndexOf(".")) + "." == prefix).FirstOrDefault() == null && _address != "127.0.0.1")
                        {
                            _local_ips.Add(_address);
                        }
                    }
                }
            }

            return _local_ips;
        }
    }

}
