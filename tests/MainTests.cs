/*
 * Tests the form without a device, since Ui.Open defaults to a port path that does not exist. They
 * cover the startup language, list filling, unit and time-zone storage, the calibration warning,
 * the report being hidden on a tab change, links, the help viewer and the CRC step. Every test
 * changes the shared Settings.Default, and the assembly-level attribute in Ui keeps them from
 * running in parallel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using WindowsFormsApplication.Properties;
using WindowsFormsApplication1;
using Xunit;

namespace Tests
{
    public class MainTests
    {
        [Fact]
        public void Start_opens_in_the_stored_language_with_lists_filled_and_units_shown()
        {
            // Set before Open, which does not reset timezone, so the form must pick this value up
            // when it starts.
            Settings.Default.timezone = "UTC+3";
            using (var form = Ui.Open("Francais"))
            {
                Assert.Equal("Données GPS", Ui.Get<TabControl>(form, "tabControl").TabPages[0].Text);
                Assert.Equal(91, Ui.Get<ComboBox>(form, "comboBoxMagVar").Items.Count);
                Assert.Equal(360, Ui.Get<ComboBox>(form, "comboBoxDevOffset").Items.Count);
                Assert.Equal(30, Ui.Get<ComboBox>(form, "comboBoxLoggerGPS").Items.Count);
                Assert.Equal("Mètres", Ui.Get<ComboBox>(form, "altitudecomboBox").Text);
                Assert.Equal("UTC+3", Ui.Get<ComboBox>(form, "timezonecomboBox").Text);
                Assert.True(Ui.Get<Label>(form, "label6").Visible);
                // The port cannot be opened, so the first pass of the loop shows the French
                // disconnected word.
                Assert.Equal("Déconnecté", Ui.Get<Label>(form, "Device_upgrade_label2").Text);
            }
        }

        [Fact]
        public void Language_switch_relabels_keeps_each_selection_and_stores_the_language()
        {
            using (var form = Ui.Open())
            {
                var magVar = Ui.Get<ComboBox>(form, "comboBoxMagVar");
                var calib = Ui.Get<ComboBox>(form, "comboBoxCalib");
                // Index 46 of the magnetic-variation list is expected to read "1 degree East" in
                // either language.
                magVar.SelectedIndex = 46;
                calib.SelectedIndex = 2;

                Ui.Click(form, "pictureBoxfrench");
                Assert.Equal("Francais", Settings.Default.language);
                Assert.Equal("Déclinaison magnétique", Ui.Get<Label>(form, "labelMAGVAR").Text);
                Assert.Equal("1 degré Est", magVar.Text);
                Assert.Equal("Calibrage utilisateur manuel", calib.Text);
                Assert.Equal("Mode d'emploi", Ui.Get<ToolStripMenuItem>(form, "helpToolStripMenuItem").Text);

                Ui.Click(form, "pictureBoxenglish");
                Assert.Equal("English", Settings.Default.language);
                Assert.Equal("East 1 degree", magVar.Text);
                // The index stays the same across the switch, even though the item text changes.
                Assert.Equal(2, calib.SelectedIndex);
                Assert.True(Ui.Get<Label>(form, "label5").Visible);

                // Closing the window saves the settings.
                Ui.Click(form, "pictureBoxfrench");
                form.Close();
                Settings.Default.Reload();
                Assert.Equal("Francais", Settings.Default.language);
                // Restores English on disk so later runs start from the usual language.
                Settings.Default.language = "English";
                Settings.Default.Save();
            }
        }

        [Fact]
        public void Unit_choice_is_stored_and_rewrites_the_route_in_that_unit()
        {
            using (var form = Ui.Open())
            {
                var route = Ui.Get<List<Main.Navigation_Point>>(form, "Navigations");
                // 304.8 m and 3704 m are chosen so that they become 1000.0 feet and 2.00 nautical
                // miles.
                route.Add(new Main.Navigation_Point { Altitude = 304.8, Distance_Run = 3704 });
                Ui.Get<ComboBox>(form, "altitudecomboBox").SelectedIndex = 1;
                Assert.Equal("Feet", Settings.Default.altitude);
                Ui.Get<ComboBox>(form, "distancecomboBox").SelectedIndex = 1;
                Assert.Equal("Nautical Miles", Settings.Default.distance);
                Assert.Equal("1: 1000.0 Feet - 2.00 Nautical Miles\r\n", Ui.Get<TextBox>(form, "textBoxGPS").Text);

                // French words for the same units convert the same way.
                Ui.Click(form, "pictureBoxfrench");
                // After the switch, index 1 is "Pieds", which update_text_box_GPS divides by the
                // same 0.3048.
                Ui.Get<ComboBox>(form, "altitudecomboBox").SelectedIndex = 1;
                Assert.StartsWith("1: 1000.0 Pieds", Ui.Get<TextBox>(form, "textBoxGPS").Text);
            }
        }

        [Fact]
        public void Timezone_choice_is_stored_and_survives_a_language_switch()
        {
            using (var form = Ui.Open())
            {
                var timezone = Ui.Get<ComboBox>(form, "timezonecomboBox");
                // Matches the exact string the constructor built for i = 2.
                timezone.SelectedItem = "UTC+2";
                Assert.Equal("UTC+2", Settings.Default.timezone);
                Ui.Click(form, "pictureBoxfrench");
                Assert.Equal("UTC+2", timezone.Text);
            }
        }

        [Fact]
        public void User_calibration_shows_its_warning_in_the_current_language()
        {
            using (var form = Ui.Open("Francais"))
            {
                var calib = Ui.Get<ComboBox>(form, "comboBoxCalib");
                var info = Ui.Get<Label>(form, "labelcalibinfo");
                Ui.Get<TabControl>(form, "tabControl").SelectedIndex = 1;
                calib.SelectedIndex = 2;
                Assert.True(info.Visible);
                Assert.Equal("Le calibrage manuel doit avoir été effectué au moins 1 fois", info.Text);
                calib.SelectedIndex = 0;
                Assert.False(info.Visible);
            }
        }

        [Fact]
        public void Tab_change_hides_the_hardware_report()
        {
            using (var form = Ui.Open())
            {
                var tabs = Ui.Get<TabControl>(form, "tabControl");
                var report = Ui.Get<TextBox>(form, "textBoxHW_ID");
                tabs.SelectedIndex = 3;
                report.Visible = true;
                tabs.SelectedIndex = 2;
                tabs.SelectedIndex = 3;
                Assert.False(report.Visible);
            }
        }

        [Fact]
        public void Links_reach_Process_Start_which_Mono_refuses()
        {
            using (var form = Ui.Open())
            {
                foreach (var name in new[] { "linkLabelWeb", "linkLabelUpdates" })
                {
                    var link = Ui.Get<LinkLabel>(form, name);
                    // Calls the protected OnLinkClicked, the same as a user clicking the link, and
                    // expects the exception from Process.Start.
                    Assert.Throws<Win32Exception>(() => Ui.Raise(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0])));
                }
            }
        }

        [Fact]
        public void Online_manual_runs_the_help_viewer_with_the_Help_chm_beside_the_exe()
        {
            var viewer = Path.GetTempFileName();
            // The script writes its first argument to viewer + ".url", so the test can read which
            // file the help viewer was given.
            File.WriteAllText(viewer, "#!/bin/sh\necho \"$1\" > " + viewer + ".url\n");
            Process.Start("chmod", "+x " + viewer).WaitForExit();
            // The environment variable makes the platform's help viewer run the script.
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
            using (var form = Ui.Open())
            {
                Ui.Get<ToolStripMenuItem>(form, "helpToolStripMenuItem").PerformClick();
                Assert.True(Ui.WaitFor(() => File.Exists(viewer + ".url"), 5000));
                Assert.Equal("file://" + Application.StartupPath + "/Help.chm", File.ReadAllText(viewer + ".url").Trim());
                // The build puts Help.chm beside the program's exe.
                Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help.chm")));
            }
        }

        [Fact]
        public void Crc_step_gives_the_check_value()
        {
            using (var form = Ui.Open())
            {
                UInt16 crc = 0xFFFF;
                // Feeds the ASCII digits through culCalcCRC, starting from 0xFFFF, the same start
                // value the form uses.
                foreach (byte b in Encoding.ASCII.GetBytes("123456789")) crc = (UInt16)Ui.Call(form, "culCalcCRC", b, crc);
                Assert.Equal(0xAEE7, crc);
            }
        }
    }
}
