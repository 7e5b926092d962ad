// Stand-in for UnityEngine.Networking.UnityWebRequest: only the URL escaping that the game calls.
namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        /// <summary>Escapes the text for a URL: UTF-8 bytes as %XX, spaces as '+'.</summary>
        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
    }
}
