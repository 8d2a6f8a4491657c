/*
 * Exposes one static, writable string field whose value is the key text SLOGAN.
 */
namespace Micro.SOAP.Model
{
    public class ContentKey
    {
        public static string Slogan = "SLOGAN";
    }
}
