/*
 * Checks FromSafeJson on WebMessage text. Type 35 must map to NewTicket, and JSON escapes in a
 * ticket name must decode while look-alike text without a backslash is kept. Empty text must give
 * null, and cut-off JSON must throw InvalidOperationException.
 */
using GalroTo.Models;
using Newtonsoft.Json.Linq;

namespace GalroTo.Tests
{
    public class JsonExtensionsTests
    {
        [Fact]
        public void FromSafeJson_KeepsTheTextOfValidMessages()
        {
            var text = """{"Type":35,"Data":{"id":1,"name":"Tofu0123 ref QUu00e9 \u00f1"}}""";

            var message = text.FromSafeJson<WebMessage>()!;
            var ticket = ((JToken)message.Data!).ToObject<ComandaModel>()!;

            Assert.Equal(POSType.NewTicket, message.Type);
            Assert.Equal("Tofu0123 ref QUu00e9 ñ", ticket.name);
            Assert.Null("".FromSafeJson<WebMessage>());
            Assert.Throws<InvalidOperationException>(() => "{\"Type\":".FromSafeJson<WebMessage>());
        }
    }
}
