/*
 * Takes a playlist path from the first command-line argument, scans it line by line for the first
 * entry whose key is file1 in any letter case, and starts wmplayer.exe with that entry's value as
 * its quoted argument. With no argument an about box is shown instead. A missing entry and any
 * exception are each written through log and reported in a message box.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Talvebex.Dorvelia.Wrote.This
{
    class OpenPlsInWMP
    {
        [STAThread]
        static void Main(string[] args)
        {
            // Stays false unless a file1 entry is read, and decides whether the playlist error is
            // shown after the scan.
            bool plsFound = false;
            try
            {
                // Open PLS file passed via command line
                if (args.GetUpperBound(0) > -1)
                {
                    string filename = args[0];
                    using (StreamReader sr = new StreamReader(filename))
                    {
                        string line;
                        while ((line = sr.ReadLine()) != null)
                        {
                            // Only the test is lowercased, so "File1=" and "FILE1=" both match
                            // while the value keeps its original case.
                            if (line.ToLowerInvariant().StartsWith("file1="))
                            {
                                string url = line.Split(new char[] { '=' }, 2)[1];
                                plsFound = true;
                                // Double quotes inside the value are stripped so they cannot close
                                // the surrounding quotes early and split it into several
                                // arguments.
                                System.Diagnostics.Process.Start("wmplayer.exe", "\"" + url.Replace("\"", "") + "\"");
                                break;
                            }
                        }

                        if (!plsFound)
                        {
                            log("Stream not found");
                            MessageBox.Show("Playlist error\nAn error has been detected in the Playlist file. OpenPlsInWMP is unable to play this file.", "Open PLS In WMP");
                        }
                    }
                }
                else // About box
                {
                    log("About box");
                    MessageBox.Show("About OpenPlsInWMP " + Application.ProductVersion + ":\n\n" +
                        "This program is designed to convert PLS links or files so they can be played in Windows Media Player.\n\n" +
                        "It shouldn't be run manually; it wakes up whenever you click on a PLS link or file.\n\n" +
                        "Written by Talvebex Dorvelia\nhttp://blog.example/author", "Open PLS In WMP");
                }
            }
            catch (Exception ex)
            {
                log(ex.ToString());
                MessageBox.Show("Application error\nAn error has occurred. Please report the error here:\n" +
                "http://blog.example/author/contact.aspx\n" +
                "Include this information in your error report:\n\n" +
                    ex.ToString(), "Open PLS In WMP");
            }            
        }

        /// <summary>
        /// Appends one tab-separated line of local month/day/year 24-hour time and message to a log
        /// in the startup folder; every failure is swallowed, so logging never throws into Main.
        /// </summary>
        static void log(string message)
        {
            try
            {
                DateTime dt = DateTime.Now;
                string filename = Path.Combine(Application.StartupPath, "OpenPlsInWMP.log");
                if (!File.Exists(filename))
                {
                    FileStream fs = File.Create(filename);
                    fs.Close();
                }

                try
                {
                    using (StreamWriter sw = File.AppendText(filename))
                    {
                        sw.WriteLine(dt.ToString("MM/dd/yyyy HH:mm:ss") + "\t" + message);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
            catch
            {
            }
        }
    }
}
