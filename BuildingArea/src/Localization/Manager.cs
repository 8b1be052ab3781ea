using System.Collections.Generic;
using UnityEngine;

namespace Localization
{
    /// <summary>
    /// Gives the English text of a key from Resources/Localization/en.txt ("key=value" lines).
    /// </summary>
    public static class Manager
    {
        private static Dictionary<string, string> values;

        /// <summary>
        /// The value is formatted with the args; an unknown key gives the key itself.
        /// </summary>
        public static string GetLocalizedValue(string key, params object[] args)
        {
            string value;
            if (!getValues().TryGetValue(key, out value))
            {
                return key;
            }
            return string.Format(value, args);
        }

        /// <summary>
        /// Loaded once; while the file can't be found, nothing is cached and every key gives itself.
        /// </summary>
        private static Dictionary<string, string> getValues()
        {
            if (values != null)
            {
                return values;
            }
            TextAsset textAsset = Resources.Load<TextAsset>("Localization/en");
            if (textAsset == null)
            {
                return new Dictionary<string, string>();
            }
            values = new Dictionary<string, string>();
            foreach (string line in textAsset.text.Split('\n'))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                {
                    values[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                }
            }
            return values;
        }
    }
}
