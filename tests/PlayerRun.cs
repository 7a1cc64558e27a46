using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Torvotor.Tests
{
    /// <summary>
    /// Plays the game as a user does: the player as its own process, a command script on its input, its printed lines.
    /// Each run gets its own PlayerPrefs file; runs sharing one (a restart) pass the same Prefs.
    /// </summary>
    public class PlayerRun
    {
        // the runs' PlayerPrefs files, removed when the tests end
        static readonly string Folder = Directory.CreateTempSubdirectory("guitar-tests-").FullName;

        /// <summary>
        /// A fresh name per instance, so a new PlayerRun never starts from another run's saved
        /// state. Calling Play again on the same instance is how a test restarts the game with its
        /// settings kept.
        /// </summary>
        public readonly string Prefs = Path.Combine(Folder, Guid.NewGuid().ToString("N") + ".xml");

        static PlayerRun()
        {
            // Removed only at process exit, because one test's runs share a file across Play calls
            // and need it until the test ends.
            AppDomain.CurrentDomain.ProcessExit += delegate { Directory.Delete(Folder, true); };
        }

        public string Play(params string[] commands)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "player.dll") + "\" --prefs \"" + Prefs + "\"");
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            start.UseShellExecute = false;
            using (Process process = Process.Start(start))
            {
                // The whole script goes in one write, with a trailing newline so the last command
                // is a full line. Closing input then marks the script's end.
                process.StandardInput.Write(string.Join("\n", commands) + "\n");
                process.StandardInput.Close();
                // Output is read to its end before waiting, so the player can't block on a full
                // pipe while the test waits for it to exit.
                string output = process.StandardOutput.ReadToEnd();
                string errors = process.StandardError.ReadToEnd();
                // Any text on the error stream fails the test, just as a run that doesn't end
                // within 60 seconds does.
                Assert.True(process.WaitForExit(60000), "the player did not end");
                Assert.Equal("", errors);
                return output;
            }
        }

        /// <summary>
        /// The notes sounded after the first run of a command, in order.
        /// </summary>
        public static string Notes(string output, string command)
        {
            // Only the first run of the command counts. Its slice ends at the next line that
            // starts with "> ", or at the end of the output. A command that never ran makes
            // IndexOf return -1, and Substring then throws.
            string after = output.Substring(output.IndexOf("> " + command));
            after = after.Substring(0, after.IndexOf("\n> ") < 0 ? after.Length : after.IndexOf("\n> "));
            return string.Join(" ", Regex.Matches(after, @"sound: (\S+) on String").Select(match => match.Groups[1].Value));
        }

        /// <summary>
        /// What each look printed, up to the next look (or the end), in order.
        /// </summary>
        public static string[] Looks(string output)
        {
            // Skip(1) drops what came before the first look. The last piece runs to the end of the
            // output, so it also holds any commands sent after it.
            return output.Split("> look").Skip(1).ToArray();
        }

        /// <summary>
        /// The texts that look printed on the objects whose path holds pathPart, in the order printed.
        /// </summary>
        public static List<string> Texts(string output, string pathPart)
        {
            List<string> texts = new List<string>();
            // Matches lines indented two spaces, such as "
            // SettingsPanel(Clone)/SpecialEffects/Text at 5.28 -5.54: Special effects: All
            // Enabled", which gives the path and "Special effects: All Enabled".
            foreach (Match match in Regex.Matches(output, @"^  (.*) at \S+ \S+: (.*)$", RegexOptions.Multiline))
            {
                if (match.Groups[1].Value.Contains(pathPart))
                {
                    texts.Add(match.Groups[2].Value);
                }
            }
            return texts;
        }
    }
}
