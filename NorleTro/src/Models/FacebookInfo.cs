/*
 * Holds basic social profile fields and the raw JSON text, plus a display name built from the
 * first and last names.
 */
using Newtonsoft.Json;

namespace NorleTro.Models
{
    public class FacebookInfo
    {
        public string id { get; set; }
        public string email { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        /// <summary>
        /// C# treats null strings in concatenation as empty, so missing names give a result like "
        /// " instead of throwing.
        /// </summary>
        public string DisplayName => first_name + " " + last_name;
        public string JsonInfo { get; set; }
    }
}
