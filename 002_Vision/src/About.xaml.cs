/*
 * Fills the About view with the running application version and the release notes embedded in the
 * assembly, and opens the vendor website or a support mail draft through the operating system
 * shell when the matching buttons are clicked.
 */
using System;
using System.Windows;
using System.Diagnostics;
using System.Windows.Controls;
using System.Reflection;
using System.Linq;
using MLFrameWork;

namespace Vision {
    public partial class About : UserControl {
        [AddToLog]
        public About() {
            InitializeComponent();

            tb_version.Text = "Application Version: " + MainController.GetManager().Version;
            try {
                // Single throws when no embedded resource name ends with the release-notes name,
                // or when more than one does; the catch below logs that and leaves the notes box
                // unfilled.
                string resourceName = Assembly.GetExecutingAssembly().GetManifestResourceNames().Single(str => str.EndsWith("release-notes.txt"));
                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                using (var reader = new System.IO.StreamReader(stream)) {
                    tb_releasenote.Text = reader.ReadToEnd();
                }
            }
            catch (Exception ex) {
                // Inside a constructor GetCurrentMethod().Name yields ".ctor", so the entry reads
                // "<About::.ctor>" followed by the exception message.
                Logger.Exception("<" + this.GetType().Name + "::" + MethodBase.GetCurrentMethod().Name + ">" + ex.Message);
            }


        }

        [AddToLog]
        private void Website_Click(object sender, RoutedEventArgs e) {
            var url = "https://www.vendor.example";

            // UseShellExecute makes the operating system hand the link to its default handler
            // instead of trying to run it as an executable file.
            Process.Start(new ProcessStartInfo { FileName = url, UseShellExecute = true });
            // Marking the event handled stops the click from routing on to parent elements.
            e.Handled = true;
        }

        [AddToLog]
        private void Mail_Click(object sender, RoutedEventArgs e) {
            var url = "mailto:support@vendor.example";

            Process.Start(new ProcessStartInfo { FileName = url, UseShellExecute = true });
            e.Handled = true;
        }
        




    }
}
