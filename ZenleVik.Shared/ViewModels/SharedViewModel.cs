/*
 * Static helpers that start external programs: the website from the WebsiteUrl setting, an email
 * to the SupportEmailAddress setting with a fixed subject, and a given file in its associated
 * program.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using ZenleVik.Shared.Framework;
using System.Configuration;

namespace ZenleVik.Shared.ViewModels
{
    public class SharedViewModel
    {
        public static void VisitWebsite()
        {
            // The address is read from the application's configuration settings each time the
            // method is called.
            Process.Start(ConfigurationManager.AppSettings["WebsiteUrl"]);
        }

        public static void EmailSupport()
        {

            Process emailProcess = new Process();
            // Builds a mailto link so that the system's email handler opens with the address and
            // subject filled in.
            emailProcess.StartInfo.FileName = string.Format("mailto:{0}?subject=Spelling Support and Suggestions", ConfigurationManager.AppSettings["SupportEmailAddress"]);
            emailProcess.Start();

        }

        public static void PlayVideo(string filename)
        {
            Process process = new Process();

            // Configure the process using the StartInfo properties.
            process.StartInfo.FileName = filename;
            process.Start();
        }

       
    }
}
