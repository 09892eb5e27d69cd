// Replaces the app's servers (a stand-in for them): every address the app calls, over the in-memory Store.
// GET /JalvaTor.asmx/<endpoint>, POST /JalvaTor.Ashx (photo), POST /syncno.aspx (contacts),
// GET /forecast/<key>/<lat>,<lng> (Dark Sky shape). Answers are JSON in the shapes and keys the app parses.
using System.Text.Json;

namespace JalvaTor.Service;

public static class ServiceApp
{
    static readonly object[] None = Array.Empty<object>();
    static readonly JsonSerializerOptions Json = new() { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static object[] One(object row) => new[] { row };

    /// <summary>Builds the app with all routes; args go to WebApplication.CreateBuilder (e.g. --urls, --outbox).</summary>
    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.Services.AddSingleton(new Store(builder.Configuration["outbox"] ?? "outbox.txt"));
        var app = builder.Build();
        var store = app.Services.GetRequiredService<Store>();

        // Each endpoint answers [{"<key>":[rows]}]; Named ones use their own name as the key.
        void Keyed(string name, string key, Func<Query, IEnumerable<object>> rows) =>
            app.MapGet("/JalvaTor.asmx/" + name, (HttpRequest r) => Answer(store, key, () => rows(new Query(r))));
        void Named(string name, Func<Query, IEnumerable<object>> rows) => Keyed(name, name, rows);

        string TypeImage(Query q, int typeId) => $"{q.Base}/images/allergy{typeId}.png";
        object AllergyRow(Query q, Allergy a) => new
        {
            allergyId = a.Id, TypeId = a.TypeId, allergyType = store.TypeName(a.TypeId), shortDesc = a.ShortDesc, notes = a.Notes,
            recomed = a.Recomed, isshared = a.IsShared, allergyLevel = a.Level, image = TypeImage(q, a.TypeId),
            friendcount = store.FriendIds(a.UserId).Count, userId = a.UserId
        };
        object ContactRow(Contact c) => new
        {
            emergencyId = c.Id, contactTo = c.ContactTo, contactName = c.Name, countryId = c.CountryId, contactCode = store.DialCode(c.CountryId),
            contactPhone = c.Phone, contactEmail = c.Email, allergyId = c.AllergyId, extuserId = c.ExtUserId, isemergencyid = "0",
            image = store.UserById(c.ExtUserId)?.Image ?? "", isnodelete = "0"
        };
        object PersonRow(int requestId, User u) => new { requestId, userId = u.Id, first_name = u.FirstName, last_name = u.LastName, image = u.Image };
        IEnumerable<object> Friends(int me) => store.Requests.Where(r => r.Accepted && (r.From == me || r.To == me))
            .Select(r => PersonRow(r.Id, store.UserById(r.From == me ? r.To : r.From)));
        object TrackerRow(Tracker t)
        {
            var a = store.AllergyById(t.AllergyId);
            return new
            {
                allergyTrakingId = t.Id, allergyid = t.AllergyId, userid = t.UserId, shortDesc = a == null ? "" : store.AllergyName(a),
                allergytype = a?.TypeId ?? 0, symptoms = t.Symptoms, medication = t.Medication, notes = t.Notes, severity = t.Severity,
                startDate = t.StartDate, startTime = t.StartTime, endDate = t.EndDate, endTime = t.EndTime,
                startendDatetime = $"{t.StartDate} {t.StartTime}" + (t.EndDate != "" ? $" - {t.EndDate} {t.EndTime}" : ""), image = "", pdfurl = ""
            };
        }

        // Account and look-ups
        Named("getCountryList", q => store.Countries);
        Named("getAllergyTypeList", q => store.AllergyTypes);
        Keyed("insertUpdateUser", "inseruser", q =>
        {
            string email = q.S("email").Trim();
            var u = store.UserById(q.I("userId"));
            if (store.Users.Any(x => x != u && x.Email.Equals(email, StringComparison.OrdinalIgnoreCase))) return One(new { status = "-1" });
            if (u == null) store.Users.Add(u = new User { Id = store.NewId() });
            (u.FirstName, u.LastName, u.Email, u.Phone, u.Password, u.CountryId) =
                (q.S("fname"), q.S("lname"), email, q.S("phone"), q.S("password"), q.S("countrycode").Trim());
            return One(new { status = u.Id.ToString() });
        });
        Keyed("reqsmscode", "getallalerts", q =>
        {
            var found = store.Users.Where(u => u.CountryId == q.S("countrycode").Trim() && Store.SamePhone(u.Phone, q.S("phone"))).ToList();
            string email = q.S("email").Trim(); // Register's -1 case: the e-mail is taken by an account with another number
            if (found.Count == 0 && email != "") found = store.Users.Where(u => u.Email.Equals(email, StringComparison.OrdinalIgnoreCase)).ToList();
            var user = found.FirstOrDefault(u => u.Id == q.I("userid")) ?? found.FirstOrDefault();
            if (user == null) return None;
            user.SmsCode = Random.Shared.Next(1000, 10000).ToString();
            store.WriteEmail($"SMS to {store.DialCode(user.CountryId)} {user.Phone}: your JalvaTor verification code is {user.SmsCode}");
            return One(new { status = user.Id.ToString(), userid = user.Id.ToString(), smscode = user.SmsCode });
        });
        Keyed("resetpassword", "resetpassword", q =>
        {
            var u = store.Users.FirstOrDefault(x => (q.I("userid") <= 0 || x.Id == q.I("userid")) && Store.SamePhone(x.Phone, q.S("phone")));
            if (u == null || q.S("password") == "") return None;
            u.Password = q.S("password");
            return One(new { status = "1" });
        });

        // Dashboard and SOS
        Keyed("getdashboard", "getdashboard", q =>
        {
            int me = q.I("userid");
            return One(new
            {
                friends = store.FriendIds(me).Count.ToString(),
                sharedallergy = store.Shares.Where(s => s.From == me).Select(s => s.AllergyId).Distinct().Count().ToString(),
                sharedallergyother = store.Shares.Where(s => s.To == me).Select(s => s.AllergyId).Distinct().Count().ToString()
            });
        });
        Keyed("getaqidata", "getaqidata", q => One(Weather.AirQuality(q.S("latitude"), q.S("longitude"))));
        Keyed("checksoscontact", "checksoscontact", q => One(new { status = store.Contacts.Any(c => c.UserId == q.I("userid")) ? "1" : "0" }));
        Keyed("sendSosEmail", "sendSosEmail", q =>
        {
            var u = store.UserById(q.I("userid"));
            if (u == null) return None;
            string lat = q.S("lat"), lng = q.S("lng");
            foreach (var c in store.Contacts.Where(c => c.UserId == u.Id && c.Email != "").GroupBy(c => c.Email.ToLowerInvariant()).Select(g => g.First()))
                store.WriteEmail($"To: {c.Email}\nSubject: SOS from {u.FirstName} {u.LastName}\n\nDear {c.Name},\n" +
                    $"{u.FirstName} {u.LastName} ({store.DialCode(u.CountryId)} {u.Phone}) has sent an SOS from JalvaTor and may need your help.\n" +
                    $"Position: {lat}, {lng}\nMap: https://maps.google.com/?q={lat},{lng}");
            foreach (int f in store.FriendIds(u.Id))
                store.Alerts.Add(new Alert { Id = store.NewId(), From = u.Id, To = f, Lat = lat, Lng = lng, AddedOn = DateTime.Now });
            return One(new { status = "1" });
        });

        // Allergies
        Named("getAllergybyUser", q => store.Allergies.Where(a => a.UserId == q.I("userid")).Select(a => AllergyRow(q, a)));
        Keyed("getAllergybyId", "allergybyid", q => store.Allergies.Where(a => a.Id == q.I("allergyid")).Select(a => AllergyRow(q, a)));
        Keyed("insertUpdateAllergy", "inserallergy", q =>
        {
            int me = q.I("userid"), id = q.I("allergyid");
            var a = store.AllergyById(id);
            if (store.UserById(me) == null || (id > 0 && a?.UserId != me)) return None;
            if (a == null) store.Allergies.Add(a = new Allergy { Id = store.NewId(), UserId = me });
            (a.TypeId, a.ShortDesc, a.Notes, a.Recomed, a.IsShared, a.Level) =
                (q.I("allergytype"), q.S("shortdesc"), q.S("notes"), q.S("recomed"), q.I("isshared") == 1 ? 1 : 0, q.S("level"));
            return One(new { status = a.Id.ToString() });
        });
        Named("GetAllergyList", q => store.Allergies.Where(a => a.UserId == q.I("userid")).Select(a => new { name = store.AllergyName(a), allergyid = a.Id }));

        // Emergency contacts
        Named("getListemergencybyallergy", q => store.Contacts.Where(c => c.AllergyId == q.I("allergyid")).Select(ContactRow));
        Named("getemergencybyid", q => store.Contacts.Where(c => c.Id == q.I("Emergancyid")).Select(ContactRow));
        Keyed("insertUpdateEmmergency", "insertemmergency", q =>
        {
            var c = store.Contacts.FirstOrDefault(x => x.Id == q.I("emergencyid"));
            if (q.I("emergencyid") > 0 && c == null) return None;
            if (c == null)
            {
                var a = store.AllergyById(q.I("allergyid"));
                if (a == null) return None;
                store.Contacts.Add(c = new Contact { Id = store.NewId(), AllergyId = a.Id, UserId = a.UserId, ExtUserId = q.I("extuserid") });
            }
            (c.ContactTo, c.Name, c.Phone, c.CountryId, c.Email) =
                (q.S("contactto"), q.S("contactname"), q.S("contactphone"), q.S("countrycode").Trim(), q.S("contactemail").Trim());
            return One(new { status = c.Id.ToString() });
        });
        Keyed("deleteEmmergency", "deleteemmergency", q =>
            store.Contacts.RemoveAll(c => c.Id == q.I("emergencyid")) > 0 ? One(new { status = "1" }) : None);
        Named("getExistingEmmergencyContactList", q =>
        {
            int allergy = q.I("allergyid");
            var here = store.Contacts.Where(c => c.AllergyId == allergy).ToList();
            return store.Contacts.Where(c => c.UserId == q.I("userid") && c.AllergyId != allergy && !here.Any(h => Store.SamePhone(h.Phone, c.Phone)))
                .GroupBy(c => Store.Digits(c.Phone)).Select(g => g.First())
                .Select(c => new { Name = c.Name, phone = c.Phone, extuserid = c.ExtUserId, isemergencyId = 1, emergencyId = c.Id, image = "", contactto = c.ContactTo });
        });
        Keyed("insertEmmergency", "insertEmmergency", q =>
        {
            var a = store.AllergyById(q.I("allergyid"));
            int added = 0;
            if (a != null && a.UserId == q.I("userid"))
                foreach (string pair in q.S("extuserids").Split('@', StringSplitOptions.RemoveEmptyEntries))
                {
                    int.TryParse(pair.Split(':').Last(), out int id); // "extuserid:emergencyId"
                    var src = store.Contacts.FirstOrDefault(c => c.Id == id && c.UserId == a.UserId);
                    if (src == null || store.Contacts.Any(c => c.AllergyId == a.Id && Store.SamePhone(c.Phone, src.Phone))) continue;
                    store.Contacts.Add(new Contact
                    {
                        Id = store.NewId(), AllergyId = a.Id, UserId = a.UserId, ExtUserId = src.ExtUserId, ContactTo = src.ContactTo,
                        Name = src.Name, Phone = src.Phone, CountryId = src.CountryId, Email = src.Email
                    });
                    added++;
                }
            return One(new { status = added.ToString() });
        });

        // Friends
        Named("getfriendList", q => Friends(q.I("userid")));
        Named("getfriendNotification", q => store.Requests.Where(r => !r.Accepted && r.To == q.I("userid")).Select(r => PersonRow(r.Id, store.UserById(r.From))));
        Keyed("insertFriendRequest", "insertFriendRequest", q =>
        {
            int me = q.I("userid"), other = q.I("requestuserid");
            if (me == other || store.UserById(me) == null || store.UserById(other) == null || store.FriendIds(me).Contains(other))
                return One(new { status = "0" });
            if (store.Pending(other, me) != null) return One(new { status = "-1" });
            var r = store.Pending(me, other);
            if (r == null) store.Requests.Add(r = new FriendRequest { Id = store.NewId(), From = me, To = other });
            return One(new { status = r.Id.ToString() });
        });
        Named("acceptrejectFriendRequest", q =>
        {
            var r = store.Requests.FirstOrDefault(x => x.Id == q.I("requestid") && !x.Accepted);
            if (r == null) return None;
            if (q.I("isaccept") == 1) r.Accepted = true; else store.Requests.Remove(r);
            return One(new { status = "1" });
        });

        // Sharing and alerts
        Named("getshareAllergyfriendList", q => Friends(q.I("userid")));
        Keyed("shareAllergy", "shareallergy", q =>
        {
            int me = q.I("userid"), shared = 0;
            var friends = store.FriendIds(me);
            var to = Query.Ints(q.S("uids")).Where(friends.Contains).Distinct().ToList();
            foreach (var a in Query.Ints(q.S("alleryids")).Select(store.AllergyById).Where(a => a != null && a.UserId == me))
                foreach (int uid in to)
                {
                    a.IsShared = 1;
                    shared++;
                    if (!store.Shares.Any(s => s.AllergyId == a.Id && s.To == uid)) store.Shares.Add(new Share { AllergyId = a.Id, From = me, To = uid });
                }
            return One(new { status = shared > 0 ? "1" : "0" });
        });
        Keyed("getshareAllergyList", "getshareAllergyList", q =>
        {
            int me = q.I("userid");
            bool byMe = q.I("issharedbyMe") == 1; // 0: friends who shared with me; 1: friends I shared with
            return store.Shares.Where(s => byMe ? s.From == me : s.To == me).GroupBy(s => byMe ? s.To : s.From).Select(g =>
            {
                var u = store.UserById(g.Key);
                var stamps = g.Select(s => store.AllergyById(s.AllergyId)).Where(a => a != null).Select(a => new
                {
                    allergytype = a.TypeId, uid = a.UserId, image = TypeImage(q, a.TypeId), allergytypeimage = TypeImage(q, a.TypeId), allergyid = a.Id
                }).ToList();
                return (object)new { uid = u.Id, first_name = u.FirstName, last_name = u.LastName, phone = u.Phone, email = u.Email, image = u.Image, stampids = stamps };
            });
        });
        Keyed("getshareAllergyDetail", "getshareAllergyDetail", q =>
        {
            int type = q.I("allergyType");
            return store.Shares.Where(s => s.From == q.I("shareByUserId") && s.To == q.I("sharedToUserID"))
                .Select(s => store.AllergyById(s.AllergyId)).Where(a => a != null && (type == 0 || a.TypeId == type)).Select(a => AllergyRow(q, a));
        });
        Named("getAllAlerts", q => store.Alerts.Where(a => a.To == q.I("userid")).OrderByDescending(a => a.Id).Select(a =>
        {
            var u = store.UserById(a.From);
            return (object)new
            {
                alertId = a.Id, first_name = u.FirstName, last_name = u.LastName, phone = u.Phone, email = u.Email, image = u.Image,
                alertType = "SOS", userId = u.Id, latitude = a.Lat, longitude = a.Lng, addedOn = a.AddedOn.ToString("yyyy-MM-dd HH:mm")
            };
        }));

        // Allergy tracking
        Keyed("GetAllergyTrackerList", "GetAllergyTrackerList", q => store.Trackers
            .Where(t => t.UserId == q.I("userid") && (q.I("allergytrakingid") == 0 || t.Id == q.I("allergytrakingid")))
            .OrderByDescending(t => t.Id).Select(TrackerRow));
        Keyed("insertUpdateAllergyTracker", "insertUpdateAllergyTracker", q =>
        {
            int me = q.I("userid"), id = q.I("allergytrakingid");
            var a = store.AllergyById(q.I("allergyid"));
            var t = store.Trackers.FirstOrDefault(x => x.Id == id && x.UserId == me);
            if (a == null || a.UserId != me || (id > 0 && t == null)) return One(new { status = "0" });
            if (t == null) store.Trackers.Add(t = new Tracker { Id = store.NewId(), UserId = me });
            (t.AllergyId, t.StartDate, t.StartTime, t.EndDate, t.EndTime) = (a.Id, q.S("startdate"), q.S("starttime"), q.S("enddate"), q.S("endtime"));
            (t.Symptoms, t.Severity, t.Medication, t.Notes) = (q.S("symptoms"), q.S("severity"), q.S("medication"), q.S("notes"));
            return One(new { status = t.Id.ToString() });
        });
        Keyed("DeleteAllergyTracker", "DeleteAllergyTracker", q =>
            One(new { status = store.Trackers.RemoveAll(t => t.Id == q.I("allergytrakingid") && t.UserId == q.I("userid")) > 0 ? "1" : "0" }));

        // Feedback
        Keyed("addfeedback", "addfeedback", q =>
        {
            var f = new Feedback { Id = store.NewId(), Type = q.S("type"), Desc = q.S("desc"), Email = q.S("email"), Name = q.S("name") };
            store.Feedbacks.Add(f);
            return One(new { status = f.Id.ToString() });
        });

        // Photo upload (Register): multipart part "photo", ?name=<userid>.Jpg; the user's image becomes its address here.
        app.MapPost("/JalvaTor.Ashx", async (HttpRequest r) =>
        {
            var form = r.HasFormContentType ? await r.ReadFormAsync() : null;
            var file = form?.Files.GetFile("photo") ?? form?.Files.FirstOrDefault();
            using var ms = new MemoryStream();
            if (file != null) await file.CopyToAsync(ms);
            string name = Path.GetFileName(r.Query["name"].ToString() is { Length: > 0 } n ? n : file?.FileName ?? "photo.jpg");
            lock (store)
            {
                store.Photos[name] = ms.ToArray();
                var u = store.UserById(int.TryParse(Path.GetFileNameWithoutExtension(name), out int id) ? id : 0);
                if (u != null) u.Image = $"{r.Scheme}://{r.Host}/photos/{name}";
            }
            return Results.Content("[{\"status\":\"1\"}]", "application/json");
        });
        app.MapGet("/photos/{name}", (string name) =>
        {
            lock (store) return store.Photos.TryGetValue(name, out var bytes) ? Results.Bytes(bytes, "image/jpeg") : Results.NotFound();
        });
        app.MapGet("/images/{name}", () => Results.Bytes(Weather.BlankPng, "image/png"));

        // Contact sync (ContactList): contactlist = "name#phone,name#phone", userid.
        app.MapPost("/syncno.aspx", async (HttpRequest r) =>
        {
            var form = r.HasFormContentType ? await r.ReadFormAsync() : null;
            string list = form?["contactlist"].ToString() ?? "";
            int.TryParse(form?["userid"].ToString(), out int me);
            return Answer(store, "syncno", () => Sync(store, me, list));
        });

        // Weather (Dashboard): the Dark Sky forecast shape.
        app.MapGet("/forecast/{key}/{position}", (string position) => Results.Content(Weather.Forecast(position), "application/json"));
        return app;
    }

    /// <summary>isaccept: 0 registered, no request either way ("add friend"; a request from them to me is answered -1 by
    /// insertFriendRequest); 4 my request pending ("request sent"); 1 already friends (the app's other button); 3 not registered ("invite").</summary>
    static IEnumerable<object> Sync(Store store, int me, string list)
    {
        var self = store.UserById(me);
        var friends = store.FriendIds(me);
        foreach (string entry in list.Split(',', StringSplitOptions.RemoveEmptyEntries))
        {
            int hash = entry.LastIndexOf('#');
            string name = hash < 0 ? "" : entry[..hash].Trim(), phone = entry[(hash + 1)..].Trim();
            if (self != null && Store.SamePhone(self.Phone, phone)) continue;
            var u = store.Users.FirstOrDefault(x => x.Id != me && Store.SamePhone(x.Phone, phone));
            if (u == null)
                yield return new { userId = 0, first_name = name, last_name = "", phone, image = "", isaccept = 3 };
            else
                yield return new
                {
                    userId = u.Id, first_name = u.FirstName, last_name = u.LastName, phone, image = u.Image,
                    isaccept = friends.Contains(u.Id) ? 1 : store.Pending(me, u.Id) != null ? 4 : 0
                };
        }
    }

    static IResult Answer(Store store, string key, Func<IEnumerable<object>> rows)
    {
        string json;
        lock (store) json = JsonSerializer.Serialize(new[] { new Dictionary<string, object> { [key] = rows().ToList() } }, Json);
        return Results.Content(json, "application/json");
    }
}

/// <summary>The query string as the app sends it (names matched without regard to case).</summary>
public class Query
{
    readonly HttpRequest request;
    public Query(HttpRequest request) => this.request = request;
    public string S(string key) => request.Query[key].ToString();
    public int I(string key) => int.TryParse(S(key).Trim(), out int v) ? v : 0;
    public string Base => $"{request.Scheme}://{request.Host}";
    public static IEnumerable<int> Ints(string list) =>
        list.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => int.TryParse(s.Trim(), out int v) ? v : 0).Where(v => v > 0);
}
