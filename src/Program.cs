using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace StartStopWindowsUpdater
{
    internal class Program
    {
        private const bool Debug = false;
        private static void WriteDebug(string message)
        {
            if (Debug) Console.WriteLine(message);
        }

        private static void Main(string[] args)
        {
            // Short pause before touching files, so the calling application has a moment to exit
            // and release its files before they are replaced.
            Thread.Sleep(200);

            var appFolder = Environment.CurrentDirectory + "\\";
            WriteDebug(appFolder);
            var updatesFolder = appFolder + "Updates\\";
            WriteDebug(updatesFolder);

            foreach (var file in Directory.GetFiles(updatesFolder))
            {
                var parts = file.Split('\\');
                var fileName = parts[parts.Length - 1];

                try
                {
                    // File.Replace swaps an update in for its old copy, which stays when that fails.
                    // New files go through File.Move, as it throws when the target
                    // exists; if any step throws, the rest of this file is skipped and the loop
                    // continues.
                    if (File.Exists(appFolder + fileName)) File.Replace(updatesFolder + fileName, appFolder + fileName, null);
                    else File.Move(updatesFolder + fileName, appFolder + fileName);
                    File.Delete(updatesFolder + fileName);
                }
                catch (Exception ex)
                {
                    WriteDebug(ex.Message);
                }
            }
            // Only the first argument is started, as a path or command for Process.Start.
            if (args.Length > 0)
                try
                {
                    Process.Start(args[0]);
                }
                catch (Exception ex)
                {
                    WriteDebug(ex.Message);
                }
        }
    }
}
