/*
 * Decodes Base64 text to a UTF-8 string, retrying with up to two extra = signs when decoding fails
 * and returning an empty string if it still cannot.
 */
namespace GalroTo
{
    public static class Manager
    {
        public static string Base64Decode(string base64EncodedData)
        {
            byte[] data = [];

            try
            {
                data = Convert.FromBase64String(base64EncodedData);


                if (data.Count() == 0)
                {
                    base64EncodedData += "=";
                    data = Convert.FromBase64String(base64EncodedData);
                }

                return System.Text.Encoding.UTF8.GetString(data);
            }
            catch
            {
                try
                {
                    // Each failed attempt adds one more =, so YQ fails, YQ= fails, and YQ==
                    // decodes to one byte. Null or empty input runs through every attempt and ends
                    // as string.Empty.
                    base64EncodedData += "=";
                    data = Convert.FromBase64String(base64EncodedData);

                    return System.Text.Encoding.UTF8.GetString(data);
                }
                catch
                {
                    try
                    {
                        base64EncodedData += "=";
                        data = Convert.FromBase64String(base64EncodedData);

                        return System.Text.Encoding.UTF8.GetString(data);
                    }
                    catch
                    {
                        return string.Empty;
                    }
                }
            }
        }
    }
}
