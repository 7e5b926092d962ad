// Stand-in for I2 Localization (I2.Loc): a term is looked up in the current language's table, which
// the host fills; a term with no entry comes back as it is.
using System.Collections.Generic;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static string CurrentLanguage { get; set; } = "English";

        /// <summary>Term to translation, per language.</summary>
        public static readonly Dictionary<string, Dictionary<string, string>> Terms = new Dictionary<string, Dictionary<string, string>>();

        public static string GetTranslation(string Term)
        {
            return Terms.TryGetValue(CurrentLanguage, out var table) && table.TryGetValue(Term, out string text) ? text : Term;
        }
    }
}
