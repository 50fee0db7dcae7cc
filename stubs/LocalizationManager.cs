// Stand-in for the I2 Localization asset-store package's LocalizationManager: the terms come from
// Resources/I2Languages.csv (a Key column, then one column per language code), read with the
// framework's CSV parser.
using System.Collections.Generic;
using System.IO;
using Microsoft.VisualBasic.FileIO;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static string[] codes;
        static Dictionary<string, string[]> terms;
        static string current;

        static void load()
        {
            if (terms != null)
                return;
            terms = new Dictionary<string, string[]>();
            using (TextFieldParser csv = new TextFieldParser(new StringReader(Resources.Load<TextAsset>("I2Languages").text)) { Delimiters = new[] { "," } })
            {
                codes = csv.ReadFields();
                while (!csv.EndOfData)
                {
                    string[] row = csv.ReadFields();
                    terms[row[0]] = row;
                }
            }
            current = codes[1];
        }

        public static string CurrentLanguageCode
        {
            get { load(); return current; }
            set { load(); current = value; }
        }

        /// <summary>The term in the current language; null when the term or its translation is missing.</summary>
        public static string GetTranslation(string Term, bool FixForRTL = true)
        {
            load();
            int i = System.Array.IndexOf(codes, current);
            return Term != null && terms.TryGetValue(Term, out string[] row) && i > 0 && i < row.Length && row[i] != "" ? row[i] : null;
        }
    }
}
