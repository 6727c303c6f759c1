// Stand-in for the game's server: what it keeps (accounts, profiles, tokens, OTPs, codes, points, settings, devices,
// orders, notification reads, live-class reactions), in memory or also in a state file that a later run reads again.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    sealed class Device
    {
        public string Id = "", Model = "", Os = "";
    }

    sealed class Profile
    {
        public int Id, AccountId, Gender, StartingLevel = 1;
        public string Name = "", Avatar = "", Birthday = "", Level = "1", CreatedAt = "", Phone = "", Age = "", ParentYear = "";
        public readonly Dictionary<int, float> PartPoints = new Dictionary<int, float>();      // English and maths parts
        public readonly Dictionary<int, JToken> PartSteps = new Dictionary<int, JToken>();     // the last steps document per part
        public readonly Dictionary<string, float> CategoryPoints = new Dictionary<string, float>();
        public readonly Dictionary<string, float> LivePoints = new Dictionary<string, float>(); // "liveId:gameId"
        public readonly List<int> Stickers = new List<int>();
        public readonly List<int> EventStickers = new List<int>();
        public readonly Dictionary<string, string> Settings = new Dictionary<string, string>(); // "hash|key" -> value
    }

    sealed class Account
    {
        public int Id, DaysVip, PhoneValidated;
        public string Username = "", Password = "", Phone = "", Email = "", FullName = "", Address = "", Birthday = "";
        public string ActiveCode = "", VoucherId = "", IsVoucher = "0", ActiveState = "", AttachPhone = "";
        public string CreatedAt = "", UpdatedAt = "";
        public bool OfflineChannel;   // a partner's account: its first login asks for the profile (createAccount)
        public readonly List<Profile> Profiles = new List<Profile>();
        public readonly List<Device> Devices = new List<Device>();
    }

    sealed class Order
    {
        public int UserId;
        public Dictionary<string, string> Fields;
    }

    sealed class Store
    {
        [JsonIgnore] public readonly object Gate = new object();
        public readonly List<Account> Accounts = new List<Account>();
        public readonly Dictionary<string, int> Tokens = new Dictionary<string, int>();          // token -> account id
        public readonly Dictionary<string, string> Otps = new Dictionary<string, string>();      // phone -> last OTP
        public readonly HashSet<string> VerifiedPhones = new HashSet<string>();
        public readonly Dictionary<string, int> UsedCodes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        public readonly List<Order> Orders = new List<Order>();
        public readonly HashSet<string> ReadNotifies = new HashSet<string>();
        public readonly Dictionary<int, List<string>> Reacts = new Dictionary<int, List<string>>();
        [JsonProperty] int nextAccountId = 1000, nextProfileId = 5000;
        string saved;   // the text last read from or written to the state file

        public static string Now() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }

        public static string NewToken()
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(20)).ToLowerInvariant();
        }

        public static string NewOtp()
        {
            return RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
        }

        /// <summary>Seeds the accounts listed in Data/accounts.json (ids and profile ids as written there).</summary>
        public void Seed(JArray accounts)
        {
            foreach (JObject a in accounts)
            {
                var acc = new Account
                {
                    Id = (int)a["id"],
                    Username = (string)a["username"] ?? "",
                    Password = (string)a["password"] ?? "",
                    Phone = (string)a["phone"] ?? "",
                    Email = (string)a["email"] ?? "",
                    FullName = (string)a["full_name"] ?? "",
                    Birthday = (string)a["birthday"] ?? "",
                    PhoneValidated = string.IsNullOrEmpty((string)a["phone"]) ? 0 : 1,
                    OfflineChannel = (bool?)a["offline_channel"] ?? false,
                    CreatedAt = Now(),
                    UpdatedAt = Now()
                };
                foreach (JObject p in (JArray)a["profiles"])
                {
                    acc.Profiles.Add(new Profile
                    {
                        Id = (int)p["id"],
                        AccountId = acc.Id,
                        Name = (string)p["profile_name"] ?? "",
                        Birthday = (string)p["birthday"] ?? "",
                        Level = (string)p["level"] ?? "1",
                        StartingLevel = (int?)p["starting_level"] ?? 1,
                        CreatedAt = Now()
                    });
                    nextProfileId = Math.Max(nextProfileId, (int)p["id"] + 1);
                }
                Accounts.Add(acc);
                nextAccountId = Math.Max(nextAccountId, acc.Id + 1);
            }
        }

        /// <summary>Takes the state a former run saved in that file (in place of the seed).</summary>
        public void Load(string file)
        {
            saved = File.ReadAllText(file);
            JsonConvert.PopulateObject(saved, this);
        }

        /// <summary>Writes the state to that file when it differs from what the file holds.</summary>
        public void Save(string file)
        {
            string text = JsonConvert.SerializeObject(this, Formatting.Indented);
            if (text == saved) return;
            File.WriteAllText(file, text);
            saved = text;
        }

        public Account NewAccount(string level, string birthday)
        {
            var acc = new Account { Id = nextAccountId++, Birthday = birthday ?? "", CreatedAt = Now(), UpdatedAt = Now() };
            int lv = int.TryParse(level, out int l) && l > 0 ? l : 1;
            acc.Profiles.Add(new Profile
            {
                Id = nextProfileId++,
                AccountId = acc.Id,
                Birthday = birthday ?? "",
                Level = lv.ToString(),
                StartingLevel = lv,
                CreatedAt = Now()
            });
            Accounts.Add(acc);
            return acc;
        }

        public Account ById(int id) { return Accounts.FirstOrDefault(a => a.Id == id); }
        public Account ById(string id) { return int.TryParse(id, out int i) ? ById(i) : null; }

        public Account ByUsername(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            return Accounts.FirstOrDefault(a => string.Equals(a.Username, name, StringComparison.OrdinalIgnoreCase));
        }

        public Account ByEmail(string email)
        {
            if (string.IsNullOrEmpty(email)) return null;
            return Accounts.FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));
        }

        public Account ByPhone(string phone)
        {
            if (string.IsNullOrEmpty(phone)) return null;
            return Accounts.FirstOrDefault(a => a.Phone == phone);
        }

        public string IssueToken(Account acc)
        {
            string t = NewToken();
            Tokens[t] = acc.Id;
            return t;
        }

        /// <summary>The account the token belongs to, or null.</summary>
        public Account ByToken(string token)
        {
            if (string.IsNullOrEmpty(token)) return null;
            return Tokens.TryGetValue(token, out int id) ? ById(id) : null;
        }

        /// <summary>The account when the token is its own, or null.</summary>
        public Account Authorize(string userId, string token)
        {
            Account acc = ByToken(token);
            return acc != null && acc.Id.ToString() == (userId ?? "").Trim() ? acc : null;
        }

        /// <summary>The profile when it belongs to the token's account, or null.</summary>
        public Profile AuthorizeProfile(string profileId, string token)
        {
            Account acc = ByToken(token);
            if (acc == null) return null;
            return acc.Profiles.FirstOrDefault(p => p.Id.ToString() == (profileId ?? "").Trim());
        }

        public Profile ProfileById(string profileId)
        {
            foreach (Account a in Accounts)
                foreach (Profile p in a.Profiles)
                    if (p.Id.ToString() == (profileId ?? "").Trim()) return p;
            return null;
        }

        public void AddDevice(Account acc, Request req)
        {
            string id = req["deviceid"];
            if (string.IsNullOrEmpty(id)) return;
            if (acc.Devices.Any(d => d.Id == id)) return;
            string model = req["deviceModel"];
            if (string.IsNullOrEmpty(model)) model = req["modelName"];
            string os = req["osSystem"];
            if (string.IsNullOrEmpty(os)) os = req["os"];
            acc.Devices.Add(new Device { Id = id, Model = model, Os = os });
        }

        // ---- test accessors (each takes the gate) ----
        public void GrantVipDays(int userId, int days)
        {
            lock (Gate)
            {
                Account acc = ById(userId);
                if (acc == null) throw new ArgumentException("No account with id " + userId);
                acc.DaysVip += days;
            }
        }

        public int DaysVip(int userId) { lock (Gate) return ById(userId)?.DaysVip ?? 0; }
        public string LastOtp(string phone) { lock (Gate) return Otps.TryGetValue(phone ?? "", out string o) ? o : null; }

        public float? PartPoint(int profileId, int partId)
        {
            lock (Gate)
            {
                Profile p = ProfileById(profileId.ToString());
                return p != null && p.PartPoints.TryGetValue(partId, out float v) ? v : (float?)null;
            }
        }

        public float? CategoryPoint(int profileId, int stepId) { return CategoryPoint(profileId, stepId.ToString()); }

        // a step id as the game sends it: a number for a category item, a text id for a supermarket stall game
        public float? CategoryPoint(int profileId, string stepId)
        {
            lock (Gate)
            {
                Profile p = ProfileById(profileId.ToString());
                return p != null && p.CategoryPoints.TryGetValue(stepId, out float v) ? v : (float?)null;
            }
        }

        public float? LiveClassPoint(int profileId, int liveId, int gameId)
        {
            lock (Gate)
            {
                Profile p = ProfileById(profileId.ToString());
                return p != null && p.LivePoints.TryGetValue(liveId + ":" + gameId, out float v) ? v : (float?)null;
            }
        }

        public IReadOnlyList<int> UnlockedStickers(int profileId)
        {
            lock (Gate) return ProfileById(profileId.ToString())?.Stickers.ToList() ?? new List<int>();
        }

        public string Setting(int profileId, string hash, string key)
        {
            lock (Gate)
            {
                Profile p = ProfileById(profileId.ToString());
                return p != null && p.Settings.TryGetValue(hash + "|" + key, out string v) ? v : null;
            }
        }

        public int OrderCount(int userId) { lock (Gate) return Orders.Count(o => o.UserId == userId); }
        public bool CodeUsed(string code) { lock (Gate) return UsedCodes.ContainsKey(code ?? ""); }
        public int ProfileOf(int userId) { lock (Gate) return ById(userId)?.Profiles.FirstOrDefault()?.Id ?? -1; }
    }
}
