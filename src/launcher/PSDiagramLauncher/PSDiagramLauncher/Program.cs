/*
 * Starts a Java jar found either beside the launcher executable or in the current working
 * directory, passing along the command-line arguments, each wrapped in double quotes. A javaw.exe
 * bundled under jre\bin next to the jar is preferred, then one under JAVA_HOME\bin. If neither
 * exists, a warning is shown and the jar is handed to the shell directly. Unhandled exceptions
 * show a message box and exit with code 2, a missing jar exits with 1, and a normal run exits with
 * 0.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace PS_Diagram_Launcher
{
    class Program
    {
        private const string PSDIAGRAM_FILE = "psdiagram.jar";
        /// <summary>
        /// Set once in Main before JavawPSD reads it, and stays null when the jar is in neither
        /// directory.
        /// </summary>
        private static string pathToUse = null;

        static void Main(string[] args)
        {
            AppDomain.CurrentDomain.UnhandledException += (sender, arguments) =>
            {
                Exception ex = (Exception)arguments.ExceptionObject;
                Console.WriteLine($"Unhandled exception: {ex}");
                MessageBox.Show($"Při spuštění launcheru nastala chyba:\n{ex}", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Environment.Exit(2);
            };

            string arg = "";
            for(int i = 0; i < args.Length; i++)
            {
                if(i > 0)
                {
                    arg += " ";
                }
                // For the arguments a and b c this builds "a" "b c", so spaces stay inside one
                // argument.
                arg += "\"" + args[i] + "\"";
            }
            string directoryToCheck1 = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            string directoryToCheck2 = Environment.CurrentDirectory;

            // The executable's directory is checked first, so it wins when both directories hold
            // the jar.
            if(File.Exists(Path.Combine(directoryToCheck1, PSDIAGRAM_FILE)))
            {
                pathToUse = directoryToCheck1;
            }
            else if(File.Exists(Path.Combine(directoryToCheck2, PSDIAGRAM_FILE)))
            {
                pathToUse = directoryToCheck2;
            }

            if(pathToUse != null)
            {
                string javawProvided = Path.Combine(pathToUse, Path.Combine(Path.Combine("jre", "bin"), "javaw.exe"));
                string javawPath = Environment.GetEnvironmentVariable("JAVA_HOME");
                if (javawPath != null)
                {
                    javawPath = Path.Combine(Path.Combine(javawPath, "bin"), "javaw.exe");
                }

                if (File.Exists(javawProvided))
                {
                    JavawPSD(javawProvided, arg);
                }
                else if (javawPath != null && File.Exists(javawPath))
                {
                    JavawPSD(javawPath, arg);
                }
                else
                {
                    MessageBox.Show("Nepodařilo se lokalizovat Java Runtime Enviroment. PS Diagram pravděpodobně \nnebude možné spustit.", "Chyba: jre nebyl nenalezen", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // Without a known javaw, the jar path is started through the shell, which
                    // opens it with the system's handler for jar files.
                    Process.Start(Path.Combine(pathToUse, PSDIAGRAM_FILE), arg);
                }
            } else
            {
                string pathsString = directoryToCheck1;
                // The comparison ignores letter case so the same directory is not listed twice.
                if(!directoryToCheck1.ToLower().Equals(directoryToCheck2.ToLower()))
                {
                    pathsString += "\n" + directoryToCheck2;
                }
                MessageBox.Show("Potřebný soubor \"psdiagram.jar\" nebyl nalezen.\n\nOčekávaná umístění:\n" +pathsString, "Chyba: soubor nenalezen", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Environment.Exit(1);
            }
            Environment.Exit(0);
        }

        private static void JavawPSD(string javaw, string args)
        {
            // The jar path is quoted so a directory containing spaces stays one argument to -jar.
            Process.Start(javaw, "-jar \"" + Path.Combine(pathToUse, PSDIAGRAM_FILE) + "\" " + args);
        }
    }
}
