// Stand-in for the game's server: every endpoint the code calls (SERVER.md), each reply computed from the stored
// state and the data files, in the shapes the code's model classes parse.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    sealed class Api
    {
        public readonly Store Store = new Store();
        readonly Content data;
        readonly string stateFile;   // null: the state is kept in memory only
        readonly Action<string> log;
        readonly Dictionary<string, Func<Request, JToken>> routes;

        public Api(string dataFolder, string stateFile, Action<string> log)
        {
            this.log = log;
            this.stateFile = stateFile;
            data = new Content(dataFolder);
            if (stateFile != null && File.Exists(stateFile)) Store.Load(stateFile);
            else Store.Seed(data.Accounts);
            routes = new Dictionary<string, Func<Request, JToken>>(StringComparer.OrdinalIgnoreCase)
            {
                // config and start-up
                ["getConfig"] = GetConfig,
                ["validateToken"] = ValidateToken,
                ["wordsInfo"] = WordsInfo,
                // login, register, OTP, profile
                ["createNewUser"] = CreateNewUser,
                ["login"] = Login,
                ["loginByEmailPassword"] = LoginByEmailPassword,
                ["loginByEmail"] = LoginByEmail,
                ["checkEmail"] = CheckEmail,
                ["loginOfflineUser"] = LoginOfflineUser,
                ["loginByPhone"] = LoginByPhone,
                ["activeCode"] = ActiveCode,
                ["activeCodeUpdateInfo"] = ActiveCodeUpdateInfo,
                ["updateUserPhone"] = UpdateUserPhone,
                ["checkPhone"] = CheckPhone,
                ["checkPhoneV2"] = CheckPhoneV2,
                ["getOtp"] = GetOtp,
                ["checkOtp"] = CheckOtp,
                ["service/offlineChannel/createAccount"] = PartnerCreateAccount,
                ["updateProfileInfo"] = UpdateProfileInfo,
                ["updateUserInfo"] = UpdateUserInfo,
                ["update/phoneAge"] = PhoneAge,
                ["update/parentYear"] = ParentYear,
                ["profile/info"] = ProfileInfo,
                // lessons, parts, games
                ["product"] = Product,
                ["level"] = Level,
                ["lesson"] = Lesson,
                ["part"] = Part,
                ["exerciseinfo"] = ExerciseInfo,
                ["mathProduct"] = MathProduct,
                ["getCourseMathInfo"] = CourseMathInfo,
                ["categoryv2/list"] = CategoryList,
                ["category/list"] = CategoryList,
                ["category/detail"] = CategoryDetail,
                ["category/unit/detail"] = CategoryUnitDetail,
                ["supermarketgame/list"] = SupermarketList,
                // points and reports
                ["uppoint"] = r => UpPoint(r, false),
                ["upMathPartPoint"] = r => UpPoint(r, true),
                ["dynamicUpPoint"] = DynamicUpPoint,
                ["category/uppoint"] = CategoryUpPoint,
                ["lessonreport"] = LessonReport,
                ["lesson/report"] = LessonReport,
                ["endTerm/teacherComment"] = TeacherComment,
                ["lastweekProfile"] = LastWeekProfile,
                // live class
                ["liveClass/list"] = LiveClassList,
                ["liveClass/detail"] = LiveClassDetail,
                ["liveClass/upPoint"] = LiveClassUpPoint,
                ["liveClass/gameRanking"] = LiveClassRanking,
                ["liveClass/reactInfo"] = LiveClassReactInfo,
                ["liveClass/pushReact"] = LiveClassPushReact,
                // stickers
                ["getStickerTopics"] = r => data.Stickers.DeepClone(),
                ["getUserSetting"] = GetUserSetting,
                ["updateUserSetting"] = UpdateUserSetting,
                ["luckyMoney/save"] = LuckyMoney,
                // payment and packages
                ["package"] = r => data.Packages.DeepClone(),
                ["orderPackage"] = OrderPackage,
                ["orderPackageStep2"] = OrderPackage,
                // devices
                ["getListDevice"] = ListDevice,
                ["deleteUserDevice"] = DeleteDevice,
                // notifications
                ["notify/getall"] = NotifyAll,
                ["notify/totalunread"] = NotifyUnread,
                ["notify/markRead"] = NotifyMarkRead,
                ["user/addfirebasetoken"] = r => Message(1, "Token saved"),
                // logs and tracking
                ["saveLogReport"] = r => Message(1, "Saved"),
                ["saveTracking"] = r => Message(1, "Saved"),
                ["upmp3"] = r => Message(1, "Saved"),
                ["upmp3test"] = r => Message(1, "Saved"),
            };
        }

        public Reply Answer(Request req)
        {
            string path = req.Path;
            if (path.StartsWith("/api/", StringComparison.OrdinalIgnoreCase))
            {
                string name = path.Substring(5).Trim('/');
                if (routes.TryGetValue(name, out var handler))
                    lock (Store.Gate) return handler(req) is JToken reply ? Saved(reply) : Reply.NotFound(path);   // null: no such thing
                return Reply.NotFound(path);
            }
            const string partner = "service/offlineChannel/createAccount";
            if (path.TrimEnd('/').EndsWith(partner, StringComparison.OrdinalIgnoreCase))
                lock (Store.Gate) return Saved(PartnerCreateAccount(req));
            if (req.Method == "GET" || req.Method == "HEAD")
                return data.Media(path) ?? Reply.NotFound(path);
            return Reply.NotFound(path);
        }

        /// <summary>The reply, once what the request changed is in the state file.</summary>
        Reply Saved(JToken reply)
        {
            if (stateFile != null) Store.Save(stateFile);
            return Reply.Json(reply);
        }

        // ====================== shared reply shapes ======================

        static JObject Message(int code, string message)
        {
            return new JObject { ["resultCode"] = code, ["message"] = message };
        }

        static JObject Bool(bool ok, string message)
        {
            return new JObject { ["resultCode"] = ok, ["message"] = message };
        }

        /// <summary>ResponseMessage + UserInfo in one document (the code parses it twice).</summary>
        JObject UserReply(Account acc, string token, string message, int code = 1)
        {
            var o = Message(code, message);
            o["info"] = new JObject
            {
                ["id"] = acc.Id,
                ["username"] = acc.Username,
                ["phone"] = acc.Phone,
                ["password"] = "",
                ["full_name"] = acc.FullName,
                ["email"] = acc.Email,
                ["address"] = acc.Address,
                ["birthday"] = acc.Birthday,
                ["devices"] = acc.Devices.Count.ToString(),
                ["status"] = 1,
                ["days_vip"] = acc.DaysVip,
                ["active_state"] = acc.ActiveState,
                ["attach_phone"] = acc.AttachPhone,
                ["is_voucher"] = acc.IsVoucher,
                ["active_code"] = acc.ActiveCode,
                ["voucher_id"] = acc.VoucherId,
                ["phone_validated"] = acc.PhoneValidated,
                ["created_at"] = acc.CreatedAt,
                ["updated_at"] = acc.UpdatedAt,
                ["packages"] = new JArray()
            };
            o["users"] = new JArray(acc.Profiles.Select(p => new JObject
            {
                ["id"] = p.Id,
                ["profile_name"] = p.Name,
                ["avatar"] = p.Avatar,
                ["birthday"] = p.Birthday,
                ["gender"] = p.Gender,
                ["level"] = p.Level,
                ["status"] = 1,
                ["account_id"] = acc.Id,
                ["created_at"] = p.CreatedAt,
                ["updated_at"] = p.CreatedAt,
                ["starting_level"] = p.StartingLevel
            }));
            o["access_token"] = new JArray(acc.Profiles.Select(p => new JObject { ["profileid"] = p.Id.ToString(), ["token"] = token }));
            o["phone"] = acc.Phone;
            o["username"] = acc.Username;
            o["phoneVip"] = acc.DaysVip > 0 ? "1" : "0";
            return o;
        }

        /// <summary>A successful sign-in: a fresh token bound to the account, the device recorded.</summary>
        JObject SignIn(Account acc, Request req, string message)
        {
            Store.AddDevice(acc, req);
            return UserReply(acc, Store.IssueToken(acc), message);
        }

        static float ParseFloat(string s, float fallback = 0)
        {
            return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : fallback;
        }

        static int ParseInt(string s, int fallback = -1)
        {
            return int.TryParse((s ?? "").Trim(), out int i) ? i : fallback;
        }

        // ====================== config and start-up ======================

        JToken GetConfig(Request req)
        {
            var cfg = data.Config;
            var configs = new JArray();
            foreach (JObject c in (JArray)cfg["configs"])
            {
                var node = (JObject)c.DeepClone();
                // An empty CURRENT_VERSION in the data means "the version the client reports": no update prompt.
                if ((string)node["key"] == "CURRENT_VERSION" && string.IsNullOrEmpty((string)node["value"]))
                    node["value"] = string.IsNullOrEmpty(req["version"]) ? "1.0" : req["version"];
                configs.Add(node);
            }
            var epoch = new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Unspecified);
            var banners = new JArray();
            foreach (JObject b in (JArray)cfg["banners"])
            {
                var banner = Content.Strip(b, "startOffsetDays", "endOffsetDays");
                banner["startTime"] = (DateTime.Now.AddDays((double)b["startOffsetDays"]) - epoch).TotalMilliseconds;
                banner["endTime"] = (DateTime.Now.AddDays((double)b["endOffsetDays"]) - epoch).TotalMilliseconds;
                banners.Add(banner);
            }
            return new JObject
            {
                ["resultCode"] = 1,
                ["message"] = "",
                ["data"] = new JObject
                {
                    ["configs"] = configs,
                    ["banners"] = banners,
                    ["enable"] = cfg["enable"],
                    ["themes"] = cfg["themes"].DeepClone(),
                    ["current_time"] = Store.Now()
                }
            };
        }

        JToken ValidateToken(Request req)
        {
            Account acc = Store.Authorize(req["userid"], req["token"]);
            if (acc == null) return Message(0, "Token is invalid or has expired");
            return UserReply(acc, req["token"], "Token is valid");
        }

        /// <summary>The homophone service: each asked word is its own right answer.</summary>
        JToken WordsInfo(Request req)
        {
            var o = new JObject();
            foreach (string w in req["word"].Split(new[] { ',', ';', '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string word = w.Trim();
                if (word.Length > 0 && !o.ContainsKey(word))
                    o[word] = new JObject { ["approximate"] = new JArray(), ["right"] = new JArray(word) };
            }
            return o;
        }

        // ====================== login, register, OTP, profile ======================

        JToken CreateNewUser(Request req)
        {
            if (string.IsNullOrEmpty(req["deviceid"]) && string.IsNullOrEmpty(req["deviceName"]))
                return Message(0, "Missing device information");
            Account acc = Store.NewAccount(req["level"], req["birthday"]);
            return SignIn(acc, req, "Account created");
        }

        JToken Login(Request req)
        {
            string name = req["username"];
            Account acc = Store.ByUsername(name) ?? Store.ByPhone(name) ?? Store.ByEmail(name);
            if (acc == null || string.IsNullOrEmpty(acc.Password) || acc.Password != req["password"])
                return Message(0, "Wrong username or password");
            if (acc.OfflineChannel)
            {
                var partner = Message(1, "Please complete your profile");
                partner["isOfflineChannel"] = "1";
                partner["token"] = Store.IssueToken(acc);
                return partner;
            }
            return SignIn(acc, req, "Login successful");
        }

        /// <summary>A known email signs in with its password; an unknown one registers with it.</summary>
        JToken LoginByEmailPassword(Request req)
        {
            string email = req["email"].Trim();
            string password = req["password"];
            if (email.Length == 0 || !email.Contains("@")) return Message(0, "Invalid email");
            if (string.IsNullOrEmpty(password)) return Message(0, "Password is required");
            Account acc = Store.ByEmail(email);
            if (acc == null)
            {
                acc = Store.NewAccount("1", "");
                acc.Email = email;
                acc.Password = password;
                return SignIn(acc, req, "Account created");
            }
            if (acc.Password != password) return Message(0, "Wrong email or password");
            return SignIn(acc, req, "Login successful");
        }

        JToken LoginByEmail(Request req)
        {
            Account acc = Store.ByEmail(req["email"].Trim());
            if (acc == null) return Message(0, "Email is not registered");
            return SignIn(acc, req, "Login successful");
        }

        JToken CheckEmail(Request req)
        {
            return Store.ByEmail(req["email"].Trim()) != null ? Message(1, "Email exists") : Message(0, "Email is not registered");
        }

        /// <summary>Gives the (trial) account a username, password and phone.</summary>
        JToken LoginOfflineUser(Request req)
        {
            Account acc = Store.Authorize(req["userid"], req["token"]);
            if (acc == null) return Message(0, "Token is invalid or has expired");
            string name = req["username"].Trim();
            if (name.Length == 0 || string.IsNullOrEmpty(req["password"])) return Message(0, "Username and password are required");
            Account other = Store.ByUsername(name);
            if (other != null && other != acc) return Message(0, "Username already exists");
            acc.Username = name;
            acc.Password = req["password"];
            if (!string.IsNullOrEmpty(req["phone"])) acc.Phone = req["phone"];
            acc.UpdatedAt = Store.Now();
            return SignIn(acc, req, "Login successful");
        }

        /// <summary>Needs the phone's OTP checked first; a new phone makes a new account.</summary>
        JToken LoginByPhone(Request req)
        {
            string phone = req["phone"].Trim();
            if (phone.Length == 0) return Message(0, "Phone number is required");
            if (!Store.VerifiedPhones.Contains(phone)) return Message(0, "Phone number is not verified");
            Account acc = Store.ByPhone(phone);
            if (acc == null)
            {
                acc = Store.NewAccount("1", "");
                acc.Phone = phone;
                acc.PhoneValidated = 1;
            }
            return SignIn(acc, req, "Login successful");
        }

        JObject FindCode(string code)
        {
            return data.Codes.Cast<JObject>().FirstOrDefault(c => string.Equals((string)c["code"], (code ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>0: message only (unknown code), 1: signed in with the code, 2: already used (its account's phone).</summary>
        JToken ActiveCode(Request req)
        {
            JObject code = FindCode(req["code"]);
            if (code == null) return Message(0, "Activation code is invalid");
            string key = (string)code["code"];
            if (Store.UsedCodes.TryGetValue(key, out int owner))
            {
                var used = Message(2, "Activation code has already been used");
                used["phone"] = Store.ById(owner)?.Phone ?? "";
                return used;
            }
            Account acc = Store.ById(req["userid"]) ?? Store.NewAccount("1", "");
            acc.ActiveCode = key;
            acc.VoucherId = (string)code["voucher_id"] ?? "";
            acc.IsVoucher = (string)code["is_voucher"] ?? "0";
            acc.ActiveState = (string)code["active_state"] ?? "1";
            acc.AttachPhone = acc.Phone;
            acc.UpdatedAt = Store.Now();
            Store.UsedCodes[key] = acc.Id;
            return SignIn(acc, req, "Activation successful");
        }

        JToken ActiveCodeUpdateInfo(Request req)
        {
            Account acc = Store.Authorize(req["userid"], req["token"]);
            if (acc == null) return Message(0, "Token is invalid or has expired");
            if (!string.Equals(acc.ActiveCode, req["active_code"], StringComparison.OrdinalIgnoreCase))
                return Message(0, "Activation code does not match this account");
            string phone = req["phone"].Trim();
            if (phone.Length < 7) return Message(0, "Phone number is invalid");
            Account other = Store.ByPhone(phone);
            if (other != null && other != acc) return Message(0, "Phone number is used by another account");
            acc.Phone = phone;
            acc.AttachPhone = req["attach_phone"];
            if (!string.IsNullOrEmpty(req["voucher_id"])) acc.VoucherId = req["voucher_id"];
            acc.UpdatedAt = Store.Now();
            return UserReply(acc, req["token"], "Information updated");
        }

        /// <summary>A free phone joins the account; a phone of another account needs its OTP checked, then signs in there.</summary>
        JToken UpdateUserPhone(Request req)
        {
            Account acc = Store.Authorize(req["userid"], req["token"]);
            if (acc == null) return Message(0, "Token is invalid or has expired");
            string phone = req["phone"].Trim();
            if (phone.Length < 7) return Message(0, "Phone number is invalid");
            Account other = Store.ByPhone(phone);
            if (other != null && other != acc)
            {
                if (!Store.VerifiedPhones.Contains(phone))
                {
                    var refused = Message(0, "Phone number is used by another account");
                    refused["phoneVip"] = other.DaysVip > 0 ? "1" : "0";
                    return refused;
                }
                return SignIn(other, req, "Signed in to the phone's account");
            }
            acc.Phone = phone;
            acc.PhoneValidated = req["verified"] == "1" || Store.VerifiedPhones.Contains(phone) ? 1 : acc.PhoneValidated;
            acc.UpdatedAt = Store.Now();
            return UserReply(acc, req["token"], "Phone number updated");
        }

        JToken CheckPhone(Request req)
        {
            Account acc = Store.Authorize(req["userid"], req["token"]);
            if (acc == null) return Message(0, "Token is invalid or has expired");
            string phone = req["phone"].Trim();
            if (phone.Length < 7) return Message(0, "Phone number is invalid");
            Account other = Store.ByPhone(phone);
            if (other != null && other != acc) return Message(0, "Phone number is used by another account");
            return Message(1, "Phone number is available");
        }

        /// <summary>verified "1": the phone already belongs to an account (go verify by OTP); "0": attached here, signed in.</summary>
        JToken CheckPhoneV2(Request req)
        {
            Account acc = Store.Authorize(req["userid"], req["token"]);
            if (acc == null) return Message(0, "Token is invalid or has expired");
            string phone = req["phone"].Trim();
            if (phone.Length < 7) return Message(0, "Phone number is invalid");
            Account other = Store.ByPhone(phone);
            if (other != null && other != acc)
            {
                var known = Message(1, "Phone number is already registered");
                known["verified"] = "1";
                known["username"] = other.Username;
                return known;
            }
            acc.Phone = phone;
            acc.UpdatedAt = Store.Now();
            JObject reply = SignIn(acc, req, "Phone number saved");
            reply["verified"] = "0";
            return reply;
        }

        JToken GetOtp(Request req)
        {
            string phone = req["phone"].Trim();
            if (phone.Length < 7) return Message(0, "Phone number is invalid");
            string otp = Store.NewOtp();
            Store.Otps[phone] = otp;
            Store.VerifiedPhones.Remove(phone);
            log("OTP for " + phone + ": " + otp);
            return Message(1, "OTP sent");
        }

        JToken CheckOtp(Request req)
        {
            string phone = req["phone"].Trim();
            if (!Store.Otps.TryGetValue(phone, out string otp)) return Message(0, "No OTP was sent to this phone number");
            if (otp != req["otp"].Trim()) return Message(0, "OTP is incorrect");
            Store.Otps.Remove(phone);
            Store.VerifiedPhones.Add(phone);
            return Message(1, "OTP is correct");
        }

        /// <summary>The partner's createAccount: 0 means success here.</summary>
        JToken PartnerCreateAccount(Request req)
        {
            Account acc = Store.ByToken(req["token"]);
            if (acc == null) return Message(1, "Token is invalid or has expired");
            string fullName = req["full_name"].Trim();
            if (fullName.Length == 0) return Message(2, "Full name is required");
            acc.FullName = fullName;
            if (!string.IsNullOrEmpty(req["phone"])) acc.Phone = req["phone"];
            if (acc.Profiles.Count > 0) acc.Profiles[0].Name = fullName;
            acc.OfflineChannel = false;
            Store.AddDevice(acc, req);
            return UserReply(acc, Store.IssueToken(acc), "Account created", 0);
        }

        JToken UpdateProfileInfo(Request req)
        {
            Profile p = Store.AuthorizeProfile(req["profileid"], req["token"]);
            if (p == null) return Message(0, "Token is invalid or has expired");
            p.Name = req["fullname"];
            p.Birthday = req["birthday"];
            p.Gender = ParseInt(req["gender"], p.Gender);
            if (req.Files.Count > 0) p.Avatar = "/media/avatar/" + p.Id + ".png";
            return UserReply(Store.ById(p.AccountId), req["token"], "Profile updated");
        }

        JToken UpdateUserInfo(Request req)
        {
            Account acc = Store.Authorize(req["userid"], req["token"]);
            if (acc == null) return Message(0, "Token is invalid or has expired");
            if (req.Has("fullname")) acc.FullName = req["fullname"];
            else if (req.Has("phone"))
            {
                Account other = Store.ByPhone(req["phone"]);
                if (other != null && other != acc) return Message(0, "Phone number is used by another account");
                acc.Phone = req["phone"];
                acc.PhoneValidated = Store.VerifiedPhones.Contains(acc.Phone) ? 1 : acc.PhoneValidated;
            }
            else if (req.Has("username"))
            {
                Account other = Store.ByUsername(req["username"]);
                if (other != null && other != acc) return Message(0, "Username already exists");
                acc.Username = req["username"];
            }
            else if (req.Has("email"))
            {
                Account other = Store.ByEmail(req["email"]);
                if (other != null && other != acc) return Message(0, "Email is used by another account");
                acc.Email = req["email"];
            }
            else if (req.Has("address")) acc.Address = req["address"];
            else if (req.Has("password"))
            {
                if (string.IsNullOrEmpty(req["password"])) return Message(0, "Password is required");
                acc.Password = req["password"];
            }
            else return Message(0, "Nothing to update");
            acc.UpdatedAt = Store.Now();
            return UserReply(acc, req["token"], "Information updated");
        }

        JToken PhoneAge(Request req)
        {
            Profile p = Store.ProfileById(req["profileid"]);
            if (p == null) return Bool(false, "Profile not found");
            p.Phone = req["phone"];
            p.Age = req["age"];
            return Bool(true, "Saved");
        }

        JToken ParentYear(Request req)
        {
            Profile p = Store.ProfileById(req["profileid"]);
            if (p == null) return Bool(false, "Profile not found");
            p.ParentYear = req["parentyear"];
            return Bool(true, "Saved");
        }

        // ---- profile/info: the points summary per level ----

        JObject LevelInfo(Profile p, JObject course, int levelId, Dictionary<int, JObject> lessons)
        {
            var finished = new JArray();
            var lessonPoints = new JObject();
            var partPoints = new JObject();
            var unitPoints = new JObject();
            int words = 0, wordsLearned = 0;
            bool allDone = true;
            foreach (JObject unit in data.UnitsOfLevel(course, levelId))
            {
                var unitScores = new List<float>();
                foreach (JObject lesson in Content.LessonsOf(unit))
                {
                    int w = (int?)lesson["words"] ?? 0;
                    words += w;
                    var parts = ((JArray)lesson["parts"]).Select(x => (int)x["id"]).ToList();
                    var scores = new List<float>();
                    foreach (int part in parts)
                        if (p.PartPoints.TryGetValue(part, out float s))
                        {
                            scores.Add(s);
                            partPoints[part.ToString()] = s;
                        }
                    unitScores.AddRange(scores);
                    if (parts.Count > 0 && scores.Count == parts.Count)
                    {
                        finished.Add(((int)lesson["id"]).ToString());
                        lessonPoints[((int)lesson["id"]).ToString()] = scores.Average();
                        wordsLearned += w;
                    }
                    else allDone = false;
                }
                if (unitScores.Count > 0) unitPoints[((int)unit["info"]["id"]).ToString()] = unitScores.Average();
            }
            float avg = lessonPoints.Count > 0 ? lessonPoints.Properties().Average(x => (float)x.Value) : 0;
            return new JObject
            {
                ["lessonFinished"] = finished,
                ["pointAvg"] = avg,
                ["listen"] = avg,
                ["speak"] = avg,
                ["read"] = avg,
                ["write"] = avg,
                ["unitPoints"] = unitPoints,
                ["lessonPoints"] = lessonPoints,
                ["partPoints"] = partPoints,
                ["totalWordLearned"] = wordsLearned,
                ["totalWordOfLevel"] = words,
                ["isFinishedLevel"] = allDone && finished.Count > 0
            };
        }

        JToken ProfileInfo(Request req)
        {
            Profile p = Store.AuthorizeProfile(req["profileid"], req["token"]);
            if (p == null) return Message(0, "Token is invalid or has expired");
            var levelInfos = new JObject();
            foreach (int id in data.LevelIds(data.English)) levelInfos[id.ToString()] = LevelInfo(p, data.English, id, data.Lessons);
            var levelInfosMath = new JObject();
            foreach (int id in data.LevelIds(data.Math)) levelInfosMath[id.ToString()] = LevelInfo(p, data.Math, id, data.MathLessons);
            var allFinished = new JArray(levelInfos.Properties().SelectMany(l => (JArray)l.Value["lessonFinished"]));
            int wordsLearned = levelInfos.Properties().Sum(l => (int)l.Value["totalWordLearned"]);
            int sentences = p.PartSteps.Where(s => data.Parts.ContainsKey(s.Key)).Sum(s => s.Value is JObject o ? o.Count : 0);
            var liveGames = new JObject();
            var liveAvg = new JObject();
            foreach (var g in p.LivePoints.GroupBy(x => x.Key.Split(':')[0]))
            {
                liveGames[g.Key] = g.Count();
                liveAvg[g.Key] = g.Average(x => x.Value);
            }
            var statistical = new JObject
            {
                ["lessonFinished"] = allFinished,
                ["totalWordLearned"] = wordsLearned,
                ["totalSentenceLearned"] = sentences
            };
            return new JObject
            {
                ["resultCode"] = 1,
                ["message"] = "",
                ["data"] = new JObject
                {
                    ["levelInfos"] = levelInfos,
                    ["levelInfosMath"] = levelInfosMath,
                    ["lastweekStatistical"] = statistical.DeepClone(),
                    ["profileStatistical"] = statistical,
                    ["liveClassInfo"] = new JObject { ["numGamesFinished"] = liveGames, ["avgPoints"] = liveAvg },
                    ["unlockedStickers"] = new JArray(p.Stickers.Select(s => s.ToString())),
                    ["eventStickers"] = new JArray(p.EventStickers.Select(s => s.ToString())),
                    ["name"] = p.Name
                }
            };
        }

        // ====================== lessons, parts, games ======================

        JToken Product(Request req)
        {
            int count = ParseInt(req["levelcount"], int.MaxValue);
            var levels = ((JArray)data.English["levels"]).Take(count);
            return new JObject { ["resultCode"] = 1, ["data"] = new JArray(levels.Select(l => l.DeepClone())) };
        }

        JObject UnitReply(JObject unit)
        {
            var u = new JObject
            {
                ["lessons"] = new JArray(((JArray)unit["lessons"]).Cast<JObject>().Select(l => Content.Strip(l, "parts", "words"))),
                ["info"] = unit["info"].DeepClone()
            };
            u["activities"] = unit["activities"] is JArray acts
                ? new JArray(acts.Cast<JObject>().Select(l => Content.Strip(l, "parts", "words")))
                : new JArray();
            return u;
        }

        JToken Level(Request req)
        {
            int id = ParseInt(req["id"]);
            var units = data.UnitsOfLevel(data.English, id).Select(UnitReply);
            return new JObject { ["resultCode"] = 1, ["data"] = new JArray(units) };
        }

        /// <summary>"lesson" serves both courses: an English lesson gives DataPart, a maths lesson DataPartMath.</summary>
        JToken Lesson(Request req)
        {
            int id = ParseInt(req["id"]);
            if (data.Lessons.TryGetValue(id, out JObject lesson))
            {
                return new JObject
                {
                    ["resultCode"] = 1,
                    ["parts"] = new JArray(((JArray)lesson["parts"]).Cast<JObject>().Select(p => Content.Strip(p, "exercises"))),
                    ["info"] = new JObject
                    {
                        ["id"] = id,
                        ["name"] = lesson["name"],
                        ["description"] = lesson["description"],
                        ["lessonCode"] = lesson["lessonCode"],
                        ["type"] = ((int)lesson["type"]).ToString()
                    }
                };
            }
            if (data.MathLessons.TryGetValue(id, out lesson))
            {
                JObject unit = ((JArray)data.Math["units"]).Cast<JObject>().First(u => (int)u["info"]["id"] == data.LessonUnit[id]);
                var info = (JObject)unit["info"].DeepClone();
                var lessonPart = Content.Strip(lesson, "parts", "words");
                lessonPart["unit"] = new JObject { ["info"] = info.DeepClone() };
                return new JObject
                {
                    ["resultCode"] = 1,
                    ["parts"] = new JArray(((JArray)lesson["parts"]).Cast<JObject>().Select(p =>
                    {
                        var part = Content.Strip(p, "exercises");
                        part["lesson"] = lessonPart.DeepClone();
                        return part;
                    })),
                    ["info"] = info
                };
            }
            return new JObject { ["resultCode"] = 0, ["message"] = "Lesson not found", ["parts"] = new JArray() };
        }

        JObject ExerciseData(int id)
        {
            return data.Exercises.TryGetValue(id, out JObject ex) ? (JObject)ex.DeepClone() : null;
        }

        JToken Part(Request req)
        {
            int id = ParseInt(req["id"]);
            JObject part;
            if (!data.Parts.TryGetValue(id, out part) && !data.MathParts.TryGetValue(id, out part))
                return new JObject { ["resultCode"] = 0, ["message"] = "Part not found", ["games"] = new JArray() };
            var games = new JArray();
            foreach (int ex in ((JArray)part["exercises"]).Select(x => (int)x))
            {
                JObject d = ExerciseData(ex);
                if (d == null) continue;
                games.Add(new JObject
                {
                    ["id"] = ex,
                    ["name"] = d["name"],
                    ["description"] = d["description"],
                    ["json"] = d.ToString(Newtonsoft.Json.Formatting.None),
                    ["isActive"] = true,
                    ["platformId"] = Content.Platform(d),
                    ["partId"] = id,
                    ["jsonObj"] = d
                });
            }
            int lessonId = data.PartLesson[id];
            JObject lesson = data.Lessons.ContainsKey(lessonId) ? data.Lessons[lessonId] : data.MathLessons[lessonId];
            return new JObject
            {
                ["resultCode"] = 1,
                ["games"] = games,
                ["info"] = new JObject
                {
                    ["name"] = part["name"],
                    ["description"] = part["description"],
                    ["slug"] = part["slug"],
                    ["id"] = id,
                    ["isActive"] = true,
                    ["lessonId"] = lessonId,
                    ["imgPart"] = part["imgPart"],
                    ["lessonCode"] = lesson["lessonCode"]
                }
            };
        }

        JToken ExerciseInfo(Request req)
        {
            JObject d = ExerciseData(ParseInt(req["exerciseid"]));
            if (d == null) return null;   // HTTP 404, as a server with no such exercise answers
            var o = Message(1, "");
            o["data"] = d;
            return o;
        }

        JToken MathProduct(Request req)
        {
            int count = ParseInt(req["levelcount"], int.MaxValue);
            return new JObject { ["resultCode"] = 1, ["data"] = new JArray(((JArray)data.Math["levels"]).Take(count).Select(l => l.DeepClone())) };
        }

        JToken CourseMathInfo(Request req)
        {
            int id = ParseInt(req["id"]);
            var units = data.UnitsOfLevel(data.Math, id).Select(u => new JObject
            {
                ["lessons"] = new JArray(((JArray)u["lessons"]).Cast<JObject>().Select(l => Content.Strip(l, "parts", "words"))),
                ["info"] = u["info"].DeepClone()
            });
            return new JObject { ["resultCode"] = 1, ["data"] = new JArray(units) };
        }

        // ---- categories ----

        JObject CategoryItem(JObject item, Profile p)
        {
            var o = (JObject)item.DeepClone();
            o["isFinish"] = p != null && p.CategoryPoints.ContainsKey(((int)item["id"]).ToString()) ? 1 : 0;
            return o;
        }

        JToken CategoryList(Request req)
        {
            Profile p = Store.ProfileById(req["profileid"]);
            var list = new JArray();
            foreach (JObject type in (JArray)data.Categories["data"])
            {
                list.Add(new JObject
                {
                    ["categoryType"] = type["categoryType"],
                    ["items"] = new JArray(((JArray)type["items"]).Cast<JObject>().Select(g => new JObject
                    {
                        ["categoryId"] = g["categoryId"],
                        ["categoryName"] = g["categoryName"],
                        ["items"] = new JArray(((JArray)g["items"]).Cast<JObject>().Select(i => CategoryItem(i, p)))
                    }))
                });
            }
            return new JObject { ["resultCode"] = 1, ["message"] = "", ["data"] = list };
        }

        IEnumerable<JObject> AllCategoryItems()
        {
            return ((JArray)data.Categories["data"]).SelectMany(t => (JArray)t["items"]).SelectMany(g => (JArray)g["items"]).Cast<JObject>();
        }

        JToken CategoryDetail(Request req)
        {
            int id = ParseInt(req["categoryid"]);
            JObject group = ((JArray)data.Categories["data"]).SelectMany(t => (JArray)t["items"]).Cast<JObject>()
                .FirstOrDefault(g => (int)g["categoryId"] == id);
            if (group == null) return Message(0, "Category not found");
            Profile p = Store.ProfileById(req["profileid"]);
            var o = Message(1, "");
            o["data"] = new JArray(((JArray)group["items"]).Cast<JObject>().Select(i => CategoryItem(i, p)));
            return o;
        }

        JToken CategoryUnitDetail(Request req)
        {
            int unit = ParseInt(req["unitid"]);
            var o = Message(1, "");
            o["data"] = new JArray(AllCategoryItems().Where(i => (int)i["categoryType"] == 3 && (int?)i["cateUnitId"] == unit).Select(i => new JObject
            {
                ["id"] = i["id"],
                ["thumbnailPath"] = i["thumbnailPath"],
                ["name"] = i["name"],
                ["cateUnitId"] = i["cateUnitId"],
                ["categoryType"] = i["categoryType"],
                ["status"] = i["status"]
            }));
            return o;
        }

        JToken SupermarketList(Request req)
        {
            var o = Message(1, "");
            o["data"] = new JArray(data.Supermarket.Select(g => new JObject { ["id"] = g["id"], ["jsonObj"] = g["jsonObj"].DeepClone() }));
            return o;
        }

        // ====================== points and reports ======================

        JToken UpPoint(Request req, bool math)
        {
            Profile p = Store.AuthorizeProfile(req["profileid"], req["token"]);
            if (p == null) return Message(0, "Token is invalid or has expired");
            int part = ParseInt(req["partid"]);
            bool known = math ? data.MathParts.ContainsKey(part) : data.Parts.ContainsKey(part);
            if (!known) return Message(0, "Part not found");
            if (!float.TryParse(req["point"], NumberStyles.Float, CultureInfo.InvariantCulture, out float point) || point < 0 || point > 100)
                return Message(0, "Point is invalid");
            JToken steps;
            try { steps = string.IsNullOrEmpty(req["steps"]) ? new JObject() : JToken.Parse(req["steps"]); }
            catch (Exception) { return Message(0, "Steps are invalid"); }
            p.PartPoints[part] = p.PartPoints.TryGetValue(part, out float old) ? Math.Max(old, point) : point;
            p.PartSteps[part] = steps;
            if (!math && req.Has("stickerid"))
            {
                int sticker = ParseInt(req["stickerid"]);
                if (sticker > 0 && !p.Stickers.Contains(sticker)) p.Stickers.Add(sticker);
            }
            return Message(1, "Point saved");
        }

        JToken DynamicUpPoint(Request req)
        {
            return UpPoint(req, false);
        }

        JToken CategoryUpPoint(Request req)
        {
            Profile p = Store.AuthorizeProfile(req["profileid"], req["token"]);
            if (p == null) return Bool(false, "Token is invalid or has expired");
            string step = req["stepid"].Trim();
            if (step.Length == 0) return Bool(false, "Step is required");
            float point = ParseFloat(req["point"], -1);
            if (point < 0 || point > 100) return Bool(false, "Point is invalid");
            p.CategoryPoints[step] = p.CategoryPoints.TryGetValue(step, out float old) ? Math.Max(old, point) : point;
            return Bool(true, "Point saved");
        }

        static int Stars(float point)
        {
            return point <= 30 ? 1 : point < 80 ? 2 : 3;
        }

        JToken LessonReport(Request req)
        {
            Profile p = Store.AuthorizeProfile(req["profileid"], req["token"]);
            if (p == null) return Message(0, "Token is invalid or has expired");
            int id = ParseInt(req["lessonid"]);
            if (!data.Lessons.TryGetValue(id, out JObject lesson)) return Message(0, "Lesson not found");
            var listens = new JArray();
            var speaks = new JArray();
            var reads = new JArray();
            var writes = new JArray();
            var scores = new List<float>();
            int words = 0, sentences = 0;
            foreach (int part in ((JArray)lesson["parts"]).Select(x => (int)x["id"]))
            {
                if (!p.PartPoints.TryGetValue(part, out float score)) continue;
                scores.Add(score);
                if (!(p.PartSteps.TryGetValue(part, out JToken steps) && steps is JObject stepObj)) continue;
                foreach (var step in stepObj)
                {
                    sentences++;
                    string type = (string)step.Value["typeGame"] ?? "";
                    JArray target = type.IndexOf("speak", StringComparison.OrdinalIgnoreCase) >= 0 ? speaks
                        : type.IndexOf("video", StringComparison.OrdinalIgnoreCase) >= 0 || type.IndexOf("listen", StringComparison.OrdinalIgnoreCase) >= 0 ? listens
                        : type.IndexOf("read", StringComparison.OrdinalIgnoreCase) >= 0 ? reads
                        : writes;
                    var rounds = step.Value["result"] as JObject;
                    if (rounds == null || rounds.Count == 0)
                    {
                        target.Add(Skill(type, step.Key, (float?)step.Value["point"] ?? 0));
                        continue;
                    }
                    foreach (var round in rounds)
                    {
                        words++;
                        target.Add(Skill(type, (string)round.Value["content"] ?? "", (float?)round.Value["point"] ?? 0));
                    }
                }
            }
            float avg = scores.Count > 0 ? scores.Average() : 0;
            return new JObject
            {
                ["resultCode"] = 1,
                ["data"] = new JObject
                {
                    ["totalWord"] = words,
                    ["totalSentence"] = sentences,
                    ["pointAvg"] = avg,
                    ["rank"] = scores.Count > 0 ? Stars(avg) : 0,
                    ["listens"] = listens,
                    ["speaks"] = speaks,
                    ["reads"] = reads,
                    ["writes"] = writes
                }
            };
        }

        static JObject Skill(string type, string content, float point)
        {
            return new JObject
            {
                ["experience"] = type,
                ["content"] = content,
                ["point"] = point,
                ["mp3OfUser"] = "",
                ["mp3OfSystem"] = ""
            };
        }

        JToken TeacherComment(Request req)
        {
            string level = req["level"].Trim();
            JToken c = data.TeacherComments[level] ?? data.TeacherComments.Properties().First().Value;
            return new JObject { ["resultCode"] = 1, ["data"] = new JArray(c.DeepClone()) };
        }

        JToken LastWeekProfile(Request req)
        {
            Profile p = Store.ProfileById(req["profileid"]);
            if (p == null || p.AccountId.ToString() != req["userid"].Trim()) return new JObject { ["resultCode"] = 0, ["image_path"] = "" };
            return new JObject { ["resultCode"] = 1, ["image_path"] = "/media/share/lastweek_" + p.Id + ".png" };
        }

        // ====================== live class ======================

        JObject LiveInfo(JObject live)
        {
            var info = Content.Strip(live, "games", "startOffsetHours", "durationMinutes", "secondOffsetHours");
            DateTime start1 = DateTime.Now.AddHours((double)live["startOffsetHours"]);
            DateTime start2 = DateTime.Now.AddHours((double)live["secondOffsetHours"]);
            double minutes = (double)live["durationMinutes"];
            DateTime end1 = start1.AddMinutes(minutes), end2 = start2.AddMinutes(minutes);
            DateTime now = DateTime.Now;
            // 0 upcoming, 1 live now, 3 over (replay)
            int status = (now >= start1 && now <= end1) || (now >= start2 && now <= end2) ? 1 : now > end1 && now > end2 ? 3 : 0;
            info["start_time_1st"] = start1.ToString("yyyy-MM-dd HH:mm:ss");
            info["end_time_1st"] = end1.ToString("yyyy-MM-dd HH:mm:ss");
            info["start_time_2nd"] = start2.ToString("yyyy-MM-dd HH:mm:ss");
            info["end_time_2nd"] = end2.ToString("yyyy-MM-dd HH:mm:ss");
            info["current_time"] = Store.Now();
            info["status"] = status;
            info["live_index"] = now <= end1 ? 1 : 2;
            info["numReact"] = Store.Reacts.TryGetValue((int)live["id"], out var r) ? r.Count : 0;
            // only a video's name is served: a media fragment (#t=0,end) tells the video player stand-in that the class's
            // video runs 10 s past its join point and its last game's ranking
            float end = ((JArray)live["games"]).Select(g => ExerciseData((int)g)?.Value<float>("rankingTime") ?? 0)
                .Append(ParseFloat((string)live["playingTime"])).Max() + 10;
            foreach (string video in new[] { "videoPath", "videoPath2" }) info[video] = (string)live[video] + "#t=0," + end.ToString(CultureInfo.InvariantCulture);
            return info;
        }

        JObject FindLive(string id)
        {
            int live = ParseInt(id);
            return data.LiveClasses.Cast<JObject>().FirstOrDefault(l => (int)l["id"] == live);
        }

        JToken LiveClassList(Request req)
        {
            var o = Message(1, "");
            o["data"] = new JArray(data.LiveClasses.Cast<JObject>().Select(LiveInfo));
            return o;
        }

        JToken LiveClassDetail(Request req)
        {
            JObject live = FindLive(req["liveid"]);
            if (live == null) return Message(0, "Live class not found");
            var o = Message(1, "");
            o["data"] = new JObject
            {
                ["info"] = LiveInfo(live),
                ["games"] = new JArray(((JArray)live["games"]).Select(g => ExerciseData((int)g)).Where(d => d != null))
            };
            return o;
        }

        JToken LiveClassUpPoint(Request req)
        {
            Profile p = Store.AuthorizeProfile(req["profileid"], req["token"]);
            if (p == null) return Message(0, "Token is invalid or has expired");
            JObject live = FindLive(req["liveid"]);
            if (live == null) return Message(0, "Live class not found");
            int game = ParseInt(req["gameid"]);
            if (!((JArray)live["games"]).Any(g => (int)g == game)) return Message(0, "Game not found in this live class");
            float point = ParseFloat(req["point"], -1);
            if (point < 0 || point > 100) return Message(0, "Point is invalid");
            p.LivePoints[(int)live["id"] + ":" + game] = point;
            return Message(1, "Point saved");
        }

        JToken LiveClassRanking(Request req)
        {
            string key = ParseInt(req["liveid"]) + ":" + ParseInt(req["gameid"]);
            var scored = Store.Accounts.SelectMany(a => a.Profiles)
                .Where(p => p.LivePoints.ContainsKey(key))
                .OrderByDescending(p => p.LivePoints[key]).ThenBy(p => p.Id).ToList();
            var o = Message(1, "");
            o["data"] = new JArray(scored.Select((p, i) => new JObject
            {
                ["rank"] = i + 1,
                ["profileid"] = p.Id,
                ["image"] = string.IsNullOrEmpty(p.Avatar) ? "/media/avatar/default.png" : p.Avatar,
                ["name"] = p.Name
            }));
            return o;
        }

        JToken LiveClassReactInfo(Request req)
        {
            JObject live = FindLive(req["liveid"]);
            if (live == null) return Message(0, "Live class not found");
            var reacts = Store.Reacts.TryGetValue((int)live["id"], out var r) ? r : new List<string>();
            int seen = Math.Max(0, Math.Min(ParseInt(req["numreact"], 0), reacts.Count));
            var o = Message(1, "");
            o["data"] = new JObject { ["list"] = new JArray(reacts.Skip(seen)), ["number"] = reacts.Count };
            return o;
        }

        JToken LiveClassPushReact(Request req)
        {
            JObject live = FindLive(req["liveId"]);
            if (live == null) return Message(0, "Live class not found");
            Profile p = Store.ProfileById(req.Has("profileId") ? req["profileId"] : req["username"]);
            Account acc = Store.ByToken(req["token"]);
            if (p == null || acc == null || p.AccountId != acc.Id) return Message(0, "Token is invalid or has expired");
            int id = (int)live["id"];
            if (!Store.Reacts.ContainsKey(id)) Store.Reacts[id] = new List<string>();
            Store.Reacts[id].Add(string.IsNullOrEmpty(p.Name) ? "Profile " + p.Id : p.Name);
            return Message(1, "Reaction sent");
        }

        // ====================== stickers ======================

        JToken GetUserSetting(Request req)
        {
            Profile p = Store.AuthorizeProfile(req["profileid"], req["token"]);
            if (p == null) return new JObject { ["resultCode"] = "0", ["message"] = "Token is invalid or has expired", ["data"] = new JObject() };
            JObject values = new JObject();
            if (p.Settings.TryGetValue(req["hash"] + "|" + req["key"], out string stored))
            {
                try { values = JObject.Parse(stored); } catch (Exception) { }
            }
            return new JObject { ["resultCode"] = "1", ["message"] = "", ["data"] = values };
        }

        JToken UpdateUserSetting(Request req)
        {
            Profile p = Store.AuthorizeProfile(req["profileid"], req["token"]);
            if (p == null) return new JObject { ["resultCode"] = "0", ["message"] = "Token is invalid or has expired" };
            if (string.IsNullOrEmpty(req["hash"]) || string.IsNullOrEmpty(req["key"]))
                return new JObject { ["resultCode"] = "0", ["message"] = "hash and key are required" };
            try { JObject.Parse(req["value"]); }
            catch (Exception) { return new JObject { ["resultCode"] = "0", ["message"] = "value is not a JSON object" }; }
            p.Settings[req["hash"] + "|" + req["key"]] = req["value"];
            return new JObject { ["resultCode"] = "1", ["message"] = "Saved" };
        }

        JToken LuckyMoney(Request req)
        {
            Profile p = Store.AuthorizeProfile(req["profileid"], req["token"]);
            if (p == null) return Bool(false, "Token is invalid or has expired");
            int sticker = ParseInt(req["stickerid"]);
            if (sticker <= 0) return Bool(false, "Sticker is invalid");
            if (!p.EventStickers.Contains(sticker)) p.EventStickers.Add(sticker);
            return Bool(true, "Saved");
        }

        // ====================== payment, devices, notifications ======================

        /// <summary>An order (lead) form: recorded, never paid here, so it adds no VIP days.</summary>
        JToken OrderPackage(Request req)
        {
            string name = req["name"].Trim(), phone = req["phone"].Trim();
            if (name.Length == 0 || phone.Length < 7) return new JObject { ["resultCode"] = 0, ["message"] = "Name and phone number are required", ["days_vip"] = 0 };
            string package = req["packageid"];
            if (!((JArray)data.Packages["data"]).Any(x => ((int)x["id"]).ToString() == package))
                return new JObject { ["resultCode"] = 0, ["message"] = "Package not found", ["days_vip"] = 0 };
            Account acc = Store.Authorize(req["userid"], req["token"]);
            string token = req["token"];
            if (acc == null)
            {
                acc = Store.ByPhone(phone) ?? Store.NewAccount("1", req["birthDay"]);
                if (string.IsNullOrEmpty(acc.Phone)) acc.Phone = phone;
                if (string.IsNullOrEmpty(acc.FullName)) acc.FullName = name;
                Store.AddDevice(acc, req);
                token = Store.IssueToken(acc);
            }
            Store.Orders.Add(new Order { UserId = acc.Id, Fields = req.Form.ToDictionary(f => f.Key, f => f.Value) });
            JObject reply = UserReply(acc, token, "Order received; it is not paid yet");
            reply["days_vip"] = acc.DaysVip;
            return reply;
        }

        JToken ListDevice(Request req)
        {
            Account acc = Store.Authorize(req["userId"], req["token"]);
            if (acc == null) return new JObject { ["resultCode"] = 0, ["message"] = "Token is invalid or has expired", ["devices"] = new JArray() };
            return new JObject
            {
                ["resultCode"] = 1,
                ["devices"] = new JArray(acc.Devices.Select(d => new JObject { ["device_id"] = d.Id, ["device_model"] = d.Model, ["os"] = d.Os }))
            };
        }

        JToken DeleteDevice(Request req)
        {
            Account acc = Store.Authorize(req["userId"], req["token"]);
            if (acc == null) return Message(0, "Token is invalid or has expired");
            int removed = acc.Devices.RemoveAll(d => d.Id == req["deviceid"]);
            return removed > 0 ? Message(1, "Device removed") : Message(0, "Device not found");
        }

        IEnumerable<JObject> NotifiesFor(Request req)
        {
            Account acc = Store.ById(req["userid"]);
            if (acc == null) return Enumerable.Empty<JObject>();
            var list = data.Notifications.Cast<JObject>();
            if (!string.IsNullOrEmpty(req["id"])) list = list.Where(n => (string)n["_id"] == req["id"]);
            return list.Select(n =>
            {
                var o = (JObject)n.DeepClone();
                o["userid"] = acc.Id;
                o["unread"] = !Store.ReadNotifies.Contains((string)n["_id"]);
                return o;
            });
        }

        JToken NotifyAll(Request req)
        {
            return new JArray(NotifiesFor(req));
        }

        JToken NotifyUnread(Request req)
        {
            return new JObject { ["resultCode"] = 1, ["data"] = NotifiesFor(req).Count(n => (bool)n["unread"]) };
        }

        /// <summary>Only the id is sent, so it is marked read for everyone.</summary>
        JToken NotifyMarkRead(Request req)
        {
            string id = req["id"];
            if (!data.Notifications.Any(n => (string)n["_id"] == id)) return Message(0, "Notification not found");
            Store.ReadNotifies.Add(id);
            return Message(1, "Marked as read");
        }
    }
}
