/*
 * Converts between objects and JSON text with two fixed Newtonsoft.Json settings. Before parsing,
 * ClearJson and FromSafeJson pass input through RepairAllUnicodeEscapes, which returns text that
 * already parses and otherwise rewrites lost backslashes and ampersands with regular expressions.
 * Any later failure surfaces as InvalidOperationException. HasMalformedUnicodeEscapes and
 * GetUnicodeDiagnostics look for the same backslash-less u-plus-four-hex pattern that the first
 * repair step rewrites.
 */
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using GalroTo.Models;
using Newtonsoft.Json.Linq;

namespace GalroTo
{
    public static class JsonExtensions
    {
        private static readonly JsonSerializerSettings SerializeSettings = new()
        {
            StringEscapeHandling = StringEscapeHandling.EscapeHtml,
            Formatting = Formatting.None,
            NullValueHandling = NullValueHandling.Ignore,
            DateFormatHandling = DateFormatHandling.IsoDateFormat,
            FloatParseHandling = FloatParseHandling.Double
        };
        
        /// <summary>
        /// On reading, a JSON null leaves the target member at its default, and decimal numbers
        /// become double.
        /// </summary>
        private static readonly JsonSerializerSettings DeserializeSettings = new()
        {
            StringEscapeHandling = StringEscapeHandling.Default,
            NullValueHandling = NullValueHandling.Ignore,
            DateFormatHandling = DateFormatHandling.IsoDateFormat,
            FloatParseHandling = FloatParseHandling.Double
        };
        
        public static string ClearJson(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
                
            try 
            {
                // Repair runs before parsing so text that only lacks backslashes or ampersands can
                // still be read; text that stays invalid throws from JToken.Parse.
                var cleanValue = RepairAllUnicodeEscapes(value);
                var jsonValue = JToken.Parse(cleanValue);
                return JsonConvert.SerializeObject(jsonValue, SerializeSettings);
            }
            catch (JsonReaderException ex)
            {
                // Parse errors get this message; any other failure, including one from
                // serialisation, is wrapped by the second handler.
                throw new InvalidOperationException($"El JSON no es válido: {ex.Message}");
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException($"Error procesando JSON: {ex.Message}");
            }
        }
         
        public static T? FromSafeJson<T>(this string jsonValue)
        {
            if (string.IsNullOrEmpty(jsonValue))
                return default;
                
            try
            {
                var cleanValue = RepairAllUnicodeEscapes(jsonValue);
                return JsonConvert.DeserializeObject<T>(cleanValue, DeserializeSettings);
            }
            catch (JsonException ex)
            {
                // Only JsonException and its subclasses, such as reader and serialisation errors,
                // are wrapped here; other exceptions pass through unchanged.
                throw new InvalidOperationException($"Error deserializando JSON a tipo {typeof(T).Name}: {ex.Message}");
            }
        }
        
        public static string ToSafeJson<T>(this T obj)
        {
            try
            {
                return JsonConvert.SerializeObject(obj, SerializeSettings);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException($"Error serializando objeto de tipo {typeof(T).Name}: {ex.Message}");
            }
        }

        private static string RepairAllUnicodeEscapes(string json)
        {
            if (string.IsNullOrEmpty(json))
                return json;

            // Un JSON que ya se lee se deja tal cual: sus textos pueden llevar "u" y cuatro
            // hexadecimales (base64, ids) o "lt;" sin ser escapes rotos.
            try
            {
                JToken.Parse(json);
                return json;
            }
            catch (JsonReaderException) { }
            
            // 1. REPARAR ESCAPES UNICODE MAL FORMADOS (u0022 → \u0022)
            // Primero reparar los que SIN barra: u0022 → \u0022
            json = Regex.Replace(json, @"(?<!\\)u([0-9a-fA-F]{4})", @"\u$1");
            
            // 2. REPARAR ENTIDADES HTML ESPECÍFICAS
            json = Regex.Replace(json, @"(?<!&)(amp|lt|gt|quot|apos|nbsp)(?=;)", "&$1");
            
            // 3. REPARAR ENTIDADES HTML NUMÉRICAS (#039; → &#039;)
            json = Regex.Replace(json, @"(?<!&)(#(?:[0-9]+|x[0-9a-fA-F]+))(?=;)", "&$1");
            
            // 4. REPARAR ESCAPES ESPECÍFICOS COMUNES (SIN barra)
            var specificRepairs = new[]
            {
                ("u0022", "\\u0022"), // "
                ("u0027", "\\u0027"), // '
                ("u0026", "\\u0026"), // &
                ("u003c", "\\u003c"), // <
                ("u003e", "\\u003e"), // >
                ("u005c", "\\u005c"), // \
                ("u002f", "\\u002f"), // /
                ("u000d", "\\u000d"), // \r
                ("u000a", "\\u000a"), // \n
                ("u0009", "\\u0009"), // \t
            };
            
            foreach (var (broken, repaired) in specificRepairs)
            {
                // The lookbehind skips sequences that already have their backslash, so none of
                // them gets a second one.
                json = Regex.Replace(json, $@"(?<!\\){broken}", repaired);
            }
            
            // 5. REPARAR CASOS ESPECIALES: u0022 seguido de más dígitos
            // A veces tienes u0022106395422348186768, necesitas separar el \u0022 del resto
            json = Regex.Replace(json, @"(?<!\\)u0022([0-9]+)", match => 
                $@"\u0022{match.Groups[1].Value}");
            
            // The repaired text is not checked here; callers parse it and turn any remaining error
            // into an InvalidOperationException.
            return json;
        }

        /// <summary>
        /// Detecta si un JSON tiene escapes Unicode mal formados
        /// </summary>
        public static bool HasMalformedUnicodeEscapes(this string value)
        {
            // Any u followed by four hex digits without a backslash before it counts, even inside
            // plain words. Unlike the repair, this check also runs on JSON that already parses.
            if (string.IsNullOrEmpty(value))
                return false;
                
            // Buscar u seguido de 4 dígitos hex SIN backslash
            return Regex.IsMatch(value, @"(?<!\\)u[0-9a-fA-F]{4}");
        }
        
        /// <summary>
        /// Método adicional para diagnóstico (útil para debugging)
        /// </summary>
        public static string GetUnicodeDiagnostics(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return "String vacío o null";
                
            var diagnostics = new System.Text.StringBuilder();
            diagnostics.AppendLine($"Longitud: {value.Length}");
            
            var properMatches = Regex.Matches(value, @"\\u[0-9a-fA-F]{4}");
            diagnostics.AppendLine($"Códigos Unicode correctos (\\u): {properMatches.Count}");
            
            var badMatches = Regex.Matches(value, @"(?<!\\)u[0-9a-fA-F]{4}");
            diagnostics.AppendLine($"Códigos Unicode mal formados (u): {badMatches.Count}");
            
            if (badMatches.Count > 0)
            {
                diagnostics.AppendLine("Códigos mal formados encontrados:");
                foreach (Match match in badMatches)
                {
                    diagnostics.AppendLine($"  - {match.Value} en posición {match.Index}");
                }
            }
            
            return diagnostics.ToString();
        }
    }
}
