// Stand-in for the app's backend: the in-memory store, seeded from seed.json. Records keep the
// field names the app's models carry on the wire, so answers are projections of them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;

namespace NorleTro.Server
{
    public class Store
    {
        public readonly object Gate = new object();
        readonly string seedPath;
        public JObject Data { get; private set; }
        readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        readonly Dictionary<string, (string Code, DateTime Until)> codes = new Dictionary<string, (string, DateTime)>();

        /// <summary>The server's own address, ending with "/": every link it gives is under it.</summary>
        public string BaseUrl { get; set; }

        /// <summary>The files members uploaded, by their path under BaseUrl.</summary>
        public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>();

        public Store(string seedPath, string baseUrl = null)
        {
            this.seedPath = seedPath;
            BaseUrl = baseUrl ?? Backend.DefaultUrl;
            Reset();
        }

        /// <summary>Back to the seed, its links (written under the default address) under BaseUrl: no sessions, no codes, no uploads.</summary>
        public void Reset()
        {
            lock (Gate)
            {
                Data = JObject.Parse(File.ReadAllText(seedPath).Replace(Backend.DefaultUrl, BaseUrl));
                sessions.Clear();
                codes.Clear();
                Files.Clear();
            }
        }

        public JArray List(string name)
        {
            if (!(Data[name] is JArray list))
            {
                Data[name] = list = new JArray();
            }
            return list;
        }

        /// <summary>The program record; ids are the keys of "programs".</summary>
        public JObject Program(int idPrograma) => Data["programs"]?[idPrograma.ToString()] as JObject;

        public JObject Find(string list, string field, object value) =>
            List(list).OfType<JObject>().FirstOrDefault(o => Equals(o[field]?.ToObject(value.GetType()), value));

        public IEnumerable<JObject> Where(string list, string field, object value) =>
            List(list).OfType<JObject>().Where(o => Equals(o[field]?.ToObject(value.GetType()), value));

        public int NextId(string list, string field) =>
            List(list).OfType<JObject>().Select(o => (int?)o[field] ?? 0).DefaultIfEmpty(0).Max() + 1;

        public JObject Person(int idPersona) => Find("people", "IDPersona", idPersona);

        public JObject Account(int idCuenta) => Find("accounts", "IDCuenta", idCuenta);

        public string OpenSession(JObject person)
        {
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
            sessions[token] = new Session((int)person["IDPersona"], (int)person["IDCuenta"], (int)person["IDPrograma"]);
            return token;
        }

        public Session SessionOf(string authorization)
        {
            if (authorization == null || !authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            sessions.TryGetValue(authorization.Substring(7).Trim(), out var session);
            return session;
        }

        /// <summary>A new six-digit code for the key, valid ten minutes; the caller "sends" it.</summary>
        public string NewCode(string key)
        {
            var code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
            codes[key] = (code, DateTime.UtcNow.AddMinutes(10));
            return code;
        }

        public bool CheckCode(string key, string code, bool consume)
        {
            if (!codes.TryGetValue(key, out var stored) || stored.Until < DateTime.UtcNow || stored.Code != code?.Trim())
            {
                return false;
            }
            if (consume)
            {
                codes.Remove(key);
            }
            return true;
        }
    }

    public record Session(int IdPersona, int IdCuenta, int IdPrograma);
}
