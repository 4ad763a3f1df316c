using GalroTo.Models;
using Newtonsoft.Json.Linq;

namespace GalroTo.Tests
{
    public class JsonExtensionsTests
    {
        [Fact]
        public void FromSafeJson_RepairsTheEscapesOfIncomingMessages()
        {
            var text = """{"Type":35,"Data":{"id":1,"name":"Caf u00e9 u0026 pan amp; O#039;Neil \u00f1"}}""";

            var message = text.FromSafeJson<WebMessage>()!;
            var ticket = ((JToken)message.Data!).ToObject<ComandaModel>()!;

            Assert.Equal(POSType.NewTicket, message.Type);
            Assert.Equal("Caf é & pan &amp; O&#039;Neil ñ", ticket.name);
            Assert.Null("".FromSafeJson<WebMessage>());
            Assert.Throws<InvalidOperationException>(() => "{\"Type\":".FromSafeJson<WebMessage>());
        }
    }
}
