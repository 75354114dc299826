/*
 * Holds a social profile with nested name, email and place entries, plus the raw JSON text, and a
 * small wrapper that returns a single email under Data. Lowercase property names mirror the keys
 * of the profile data.
 */
using Newtonsoft.Json;

namespace NorleTro.Models
{
    public class PlacesLived
    {
        public string value { get; set; }
        /// <summary>
        /// primary is kept as a string, not a bool, so checks must compare text.
        /// </summary>
        public string primary { get; set; }
    }

    public class Emails
    {
        public string value { get; set; }
        public string type { get; set; }
    }

    public class Name
    {
        public string familyName { get; set; }
        public string givenName { get; set; }

    }

    public class GoogleInfo
    {
        public string occupation { get; set; }
        public string skills { get; set; }
        public string gender { get; set; }
        /// <summary>
        /// Emails and places are arrays that may be null or empty. The primary email is not chosen
        /// here.
        /// </summary>
        public Emails[] emails { get; set; }
        public string displayName { get; set; }
        public Name name { get; set; }
        public PlacesLived[] placesLived { get; set; }
        public string id { get; set; }
        public string JsonInfo { get; set; }
    }

    public class GoogleEmail
    {
        /// <summary>
        /// The email sits one level down, so read Data.Email after checking Data for null.
        /// </summary>
        public GoogleEmailData Data { get; set; }
    }

    public class GoogleEmailData
    {
        public string Email { get; set; }
    }
}
