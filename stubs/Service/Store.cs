// Replaces the app's servers (a stand-in for them): the in-memory store behind every endpoint.
// One lock (the Store itself) guards it all; ServiceApp takes it around each request.
using System.Text.Json;

namespace JalvaTor.Service;

public class Country { public string Name { get; set; } public string countryCode { get; set; } public int countryid { get; set; } }
public class AllergyType { public string Name { get; set; } public int typeId { get; set; } }

public class User { public int Id; public string FirstName, LastName, Email, Phone, Password, CountryId, SmsCode = "", Image = ""; }
public class Allergy { public int Id, UserId, TypeId, IsShared; public string ShortDesc, Notes, Recomed, Level; }
public class Contact { public int Id, AllergyId, UserId, ExtUserId; public string ContactTo, Name, Phone, CountryId, Email; }
public class Tracker { public int Id, UserId, AllergyId; public string StartDate, StartTime, EndDate, EndTime, Symptoms, Severity, Medication, Notes; }
public class FriendRequest { public int Id, From, To; public bool Accepted; }
public class Share { public int AllergyId, From, To; }
public class Alert { public int Id, From, To; public string Lat, Lng; public DateTime AddedOn; }
public class Feedback { public int Id; public string Type, Desc, Email, Name; }

public class Store
{
    public readonly List<Country> Countries;
    public readonly List<AllergyType> AllergyTypes;
    public readonly List<User> Users = new();
    public readonly List<Allergy> Allergies = new();
    public readonly List<Contact> Contacts = new();
    public readonly List<Tracker> Trackers = new();
    public readonly List<FriendRequest> Requests = new();
    public readonly List<Share> Shares = new();
    public readonly List<Alert> Alerts = new();
    public readonly List<Feedback> Feedbacks = new();
    public readonly Dictionary<string, byte[]> Photos = new();
    /// <summary>SOS e-mails written, each also appended to <see cref="OutboxPath"/>.</summary>
    public readonly List<string> Outbox = new();
    public readonly string OutboxPath;
    int nextId = 1;

    public Store(string outboxPath)
    {
        OutboxPath = outboxPath;
        Countries = Load<Country>("countries.json");
        AllergyTypes = Load<AllergyType>("allergytypes.json");
    }

    static List<T> Load<T>(string file) => JsonSerializer.Deserialize<List<T>>(
        File.ReadAllText(Path.Combine(AppContext.BaseDirectory, file)),
        new JsonSerializerOptions { ReadCommentHandling = JsonCommentHandling.Skip });

    /// <summary>Ids for every kind of record; user ids start at 2 (the SMS page accepts only a status above 1).</summary>
    public int NewId() => ++nextId;

    public User UserById(int id) => Users.FirstOrDefault(u => u.Id == id);
    public Allergy AllergyById(int id) => Allergies.FirstOrDefault(a => a.Id == id);
    public string TypeName(int typeId) => AllergyTypes.FirstOrDefault(t => t.typeId == typeId)?.Name ?? "Other";
    public string DialCode(string countryId) => Countries.FirstOrDefault(c => c.countryid.ToString() == countryId)?.countryCode ?? "";
    /// <summary>The allergy's name as GetAllergyList and the trackers show it.</summary>
    public string AllergyName(Allergy a) => string.IsNullOrWhiteSpace(a.ShortDesc) ? TypeName(a.TypeId) : a.ShortDesc;

    /// <summary>Digits only, leading zeros dropped.</summary>
    public static string Digits(string s) => new string((s ?? "").Where(char.IsDigit).ToArray()).TrimStart('0');

    /// <summary>Same number, ignoring the country: equal digits, or one ends with the other (a dial code before it).</summary>
    public static bool SamePhone(string a, string b)
    {
        string x = Digits(a), y = Digits(b);
        if (x.Length == 0 || y.Length == 0) return false;
        return x == y || (Math.Min(x.Length, y.Length) >= 7 && (x.EndsWith(y) || y.EndsWith(x)));
    }

    public List<int> FriendIds(int userId) => Requests.Where(r => r.Accepted && (r.From == userId || r.To == userId))
        .Select(r => r.From == userId ? r.To : r.From).Distinct().ToList();

    public FriendRequest Pending(int from, int to) => Requests.FirstOrDefault(r => !r.Accepted && r.From == from && r.To == to);

    public void WriteEmail(string text)
    {
        Outbox.Add(text);
        File.AppendAllText(OutboxPath, text + "\n----\n");
    }
}
