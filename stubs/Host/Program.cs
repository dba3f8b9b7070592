// Stands in for Android's launcher and touch screen: starts the main thread, launches the app's launcher activity
// ([Activity(MainLauncher = true)]), then runs the commands typed one a line on stdin and prints the screen after each; it also switches the device's network.
using System;
using System.Linq;
using Android.App;

namespace Host
{
    public static class Program
    {
        const string Commands = "commands: tap ID, tap ID N, check ID, menu ID, button negative|neutral|positive, allow|deny [PERMISSION...], network on|off, back, show, quit";

        public static int Main()
        {
            var launcher = typeof(MilaTro.Droid.Resource).Assembly.GetTypes()
                .FirstOrDefault(t => t.GetCustomAttributes(typeof(ActivityAttribute), false).Cast<ActivityAttribute>().Any(a => a.MainLauncher));
            if (launcher == null)
            {
                Console.Error.WriteLine("The app has no launcher activity.");
                return 1;
            }
            DeviceScreen.Start();
            DeviceScreen.Launch(launcher);
            Console.Write(DeviceScreen.Describe());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                if (words[0] == "quit")
                    break;
                var answer = Run(words);
                Console.WriteLine();
                if (answer != null)
                    Console.WriteLine("! " + answer);
                Console.Write(DeviceScreen.Describe());
            }
            return 0;
        }

        // Null when done, else why not.
        static string Run(string[] words)
        {
            switch (words[0], words.Length)
            {
                case ("tap", 2):
                case ("check", 2):
                    return DeviceScreen.Tap(words[1]);
                case ("tap", 3) when int.TryParse(words[2], out var index):
                    return DeviceScreen.Tap(words[1], index);
                case ("menu", 2):
                    return DeviceScreen.SelectMenuItem(words[1]);
                case ("button", 2) when words[1] is "negative" or "neutral" or "positive":
                    return DeviceScreen.PressButton(words[1]);
                case ("allow", _):
                case ("deny", _):
                    return DeviceScreen.AnswerPermissions(words[0] == "allow", words[1..]);
                case ("network", 2) when words[1] is "on" or "off":
                    // The device's connectivity changes: ConnectivityManager answers the new state and the change is broadcast.
                    DeviceScreen.Connected = words[1] == "on";
                    DeviceScreen.Broadcast(new Android.Content.Intent(Android.Net.ConnectivityManager.ConnectivityAction));
                    return null;
                case ("back", 1):
                    return DeviceScreen.Back();
                case ("show", 1):
                    DeviceScreen.WaitIdle();
                    return null;
                default:
                    return Commands;
            }
        }
    }
}
