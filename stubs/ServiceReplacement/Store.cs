// Part of the stand-in for the online service (see Program.cs): access to its data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace ServiceReplacement
{
    /// <summary>One entry of accounts.json.</summary>
    public class Account
    {
        public string Login { get; set; }
        public string Password { get; set; }
        public string OrgName { get; set; }
        public List<Company> Companies { get; set; } = new List<Company>();
        public bool IsShellOrg { get; set; }
        public int BatchSize { get; set; } = 50;
    }

    public class Company
    {
        public string Name { get; set; }
        public string Login { get; set; }
    }

    /// <summary>
    /// The data folder: accounts.json (the accounts, written by whoever sets the service up),
    /// sessions.json (open sessions: session id to login) and the files later handlers keep.
    /// Every call reads the files anew, so the folder can be changed while the service runs.
    /// </summary>
    public class Store
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            Formatting = Formatting.Indented
        };

        public Store(string folder)
        {
            Folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(Folder);
        }

        public string Folder { get; private set; }

        /// <summary>Full path of a file or folder inside the data folder.</summary>
        public string PathOf(params string[] parts)
        {
            return Path.Combine(new[] { Folder }.Concat(parts).ToArray());
        }

        /// <summary>Reads a JSON file of the data folder; a missing file gives a new T.</summary>
        public T Read<T>(string name) where T : new()
        {
            string file = PathOf(name);
            return File.Exists(file) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(file), settings) : new T();
        }

        public void Write(string name, object value)
        {
            string file = PathOf(name);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonConvert.SerializeObject(value, settings));
        }

        public Account FindAccount(string login)
        {
            return Read<List<Account>>("accounts.json").FirstOrDefault(a => string.Equals(a.Login, login, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Opens a session for the login and returns its new id.</summary>
        public string NewSession(string login)
        {
            Dictionary<string, string> sessions = Read<Dictionary<string, string>>("sessions.json");
            string id = Guid.NewGuid().ToString();
            sessions[id] = login;
            Write("sessions.json", sessions);
            return id;
        }

        /// <summary>The account of an open session, or null.</summary>
        public Account SessionAccount(string sessionId)
        {
            string login;
            if (sessionId == null || !Read<Dictionary<string, string>>("sessions.json").TryGetValue(sessionId, out login))
            {
                return null;
            }
            return FindAccount(login);
        }

        /// <summary>Closes a session; false when it was not open.</summary>
        public bool EndSession(string sessionId)
        {
            Dictionary<string, string> sessions = Read<Dictionary<string, string>>("sessions.json");
            if (sessionId == null || !sessions.Remove(sessionId))
            {
                return false;
            }
            Write("sessions.json", sessions);
            return true;
        }

        /// <summary>A login or name made safe to use as one folder or file name.</summary>
        public static string SafeName(string name)
        {
            foreach (char c in Path.GetInvalidFileNameChars().Concat(new[] { '/', '\\', ':' }))
            {
                name = name.Replace(c, '_');
            }
            return name;
        }
    }
}
