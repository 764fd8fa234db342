// Stand-in for the Android device's touch screen: reads typed commands from stdin and prints the screen after each.
using System;

namespace DradaTra.Device
{
    public static class Program
    {
        /// <summary>Device [--home DIR] (or DEVICE_HOME): starts the app, then reads commands until quit or end of input.</summary>
        public static int Main(string[] args)
        {
            var home = Environment.GetEnvironmentVariable("DEVICE_HOME");
            for (var i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--home")
                {
                    home = args[i + 1];
                }
            }
            var phone = new Phone(string.IsNullOrEmpty(home) ? null : home);
            Console.WriteLine("commands: tap <id or text> | text <id> <value> | item <list id> <n> | back | menu <id> | gps <lat> <lng> [accuracy] | pick <file> | push <json> | quit");
            try
            {
                phone.Start();
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
            Console.Write(phone.Screen());
            // A closed app still gets pushes and notification taps, so input goes on until quit.
            while (true)
            {
                if (!Console.IsInputRedirected)
                {
                    Console.Write("> ");
                }
                var line = Console.ReadLine();
                if (line == null || line.Trim() == "quit")
                {
                    break;
                }
                if (Console.IsInputRedirected)
                {
                    Console.WriteLine("> " + line);
                }
                try
                {
                    phone.Input(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
                Console.Write(phone.Screen());
            }
            return 0;
        }
    }
}
