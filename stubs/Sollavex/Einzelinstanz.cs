// Stand-in for the maker's single-instance support (Sollavex.Gemeinsam.WPF.Applikation.SingleInstance): a named mutex
// marks the first copy; a later copy hands its command line to the first one over a named pipe and gets false.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using System.Windows;

namespace Sollavex.Gemeinsam.WPF.Applikation
{
    public static class SingleInstance<T> where T : IEinzelApplikation
    {
        private static Mutex _mutex;

        public static bool InitializeAsFirstInstance(string eindeutigerName)
        {
            var name = eindeutigerName + Environment.UserName;
            _mutex = new Mutex(true, name, out var istErste);
            if (!istErste)
            {
                SendeArgumente(name);
                return false;
            }
            new Thread(() => EmpfangeArgumente(name)) { IsBackground = true }.Start();
            return true;
        }

        private static void SendeArgumente(string name)
        {
            try
            {
                using var rohr = new NamedPipeClientStream(".", name, PipeDirection.Out);
                rohr.Connect(3000);
                using var schreiber = new StreamWriter(rohr);
                foreach (var argument in Environment.GetCommandLineArgs().Skip(1))
                    schreiber.WriteLine(argument);
            }
            catch (Exception)
            {
                // Die erste Instanz antwortet nicht: die Argumente gehen verloren, diese Instanz endet trotzdem.
            }
        }

        private static void EmpfangeArgumente(string name)
        {
            while (true)
            {
                var argumente = new List<string>();
                using (var rohr = new NamedPipeServerStream(name, PipeDirection.In))
                {
                    rohr.WaitForConnection();
                    using var leser = new StreamReader(rohr);
                    for (var zeile = leser.ReadLine(); zeile != null; zeile = leser.ReadLine())
                        argumente.Add(zeile);
                }
                if (Application.Current is T applikation)
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => applikation.SignalExternalCommandLineArgs(argumente)));
            }
        }
    }
}
