// The start: stands in for the phone. It switches the Android stand-in on with the app installed, loads the
// phone's contacts, taps the app's icon, and then takes typed commands, printing the screen after each.
using System;
using System.IO;
using System.Linq;
using StandIn;

Phone.Log += Console.WriteLine;
Phone.Start(typeof(com.JalvaTor.com.Common).Assembly);
foreach (var line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "contacts.txt")).Where(l => l.Contains('#')))
    Phone.Contacts.Add((line.Split('#')[0], line.Split('#')[1]));
Phone.Launch();
Phone.WaitFor(() => Phone.Current is not com.JalvaTor.com.splash);
Console.Write(Phone.Screen());
Console.WriteLine("commands: type <id> <text> | click <id> | item <listid> <position> | check <id> | dialog <button text> | back | screen | quit");
while (true)
{
    Console.Write("> ");
    var input = Console.ReadLine();
    if (input == null) return;
    var words = input.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    try
    {
        switch (words[0])
        {
            case "type": Phone.Type(words[1], words.Length > 2 ? words[2] : ""); break;
            case "click": Phone.Click(words[1]); break;
            case "item": Phone.Item(words[1], int.Parse(words[2])); break;
            case "check": Phone.Check(words[1]); break;
            case "dialog": Phone.Press(input.Trim().Substring(7)); break;
            case "back": Phone.Back(); break;
            case "screen": Phone.Settle(); break;
            case "quit": return;
            default: Console.WriteLine("unknown command " + words[0]); continue;
        }
    }
    catch (Exception e) when (e is ArgumentException or InvalidOperationException or IndexOutOfRangeException or FormatException or InvalidCastException)
    {
        Console.WriteLine("?? " + e.Message);
        continue;
    }
    Console.Write(Phone.Screen());
}
