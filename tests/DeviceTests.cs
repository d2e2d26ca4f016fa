/*
 * Drives the real Main form against dongle.sh with its memory file, or against a bare socat pair
 * that a background task answers. The tests check the status labels, the hardware report text, the
 * requests the script prints as it sees them, and the retry and CRC behaviour of
 * Send_Read_Memory_Adress. Connect and OpenOnPair open the form through Ui.Open and wait on labels
 * that the connection loop sets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using WindowsFormsApplication1;
using Xunit;

namespace Tests
{
    // The device jobs, against the stand-in in stubs/ and its memory.txt.
    public class DeviceTests
    {
        /// <summary>
        /// "12345" appears only after a serial-number read has succeeded, so a successful return
        /// means both the port and the device answered.
        /// </summary>
        static Main Connect(Dongle dongle, string language = "English")
        {
            var form = Ui.Open(language, dongle.Port);
            Assert.True(Ui.WaitFor(() => Ui.Get<Label>(form, "label10_Serial_Number").Text == "12345", 5000));
            // Index 3 is the tab that holds the report and the registration buttons these tests
            // click.
            Ui.Get<TabControl>(form, "tabControl").SelectedIndex = 3;
            return form;
        }

        [Fact]
        public void Status_shows_dongle_device_and_serial_number_then_Disconnected_when_the_stand_in_stops()
        {
            // Each entry gives the language, then the expected connected word, then the expected
            // disconnected word.
            foreach (var words in new[] { new[] { "English", "Connected", "Disconnected" }, new[] { "Francais", "Connecté", "Déconnecté" } })
            {
                using (var dongle = new Dongle())
                using (var form = Connect(dongle, words[0]))
                {
                    var labels = new[] { "labelUSB_connectivity", "Device_upgrade_label2", "Device_upgrade_label4" }.Select(name => Ui.Get<Label>(form, name)).ToArray();
                    Assert.All(labels, label => Assert.Equal(words[1], label.Text));
                    Assert.True(Ui.Get<PictureBox>(form, "pictureBoxantenna").Visible);
                    Assert.True(Ui.Get<Label>(form, "label_SN").Visible);

                    // Once the process ends, port operations fail and NSCOMport_Try closes the
                    // port, so the next pass of the loop reports both links as down.
                    dongle.Stop();
                    Assert.True(Ui.WaitFor(() => labels.All(label => label.Text == words[2]), 5000));
                    Assert.False(Ui.Get<Label>(form, "label_SN").Visible);
                }
            }
        }

        [Fact]
        public void Hardware_report_shows_the_dates_and_ten_events_and_a_second_click_hides_it()
        {
            using (var dongle = new Dongle())
            using (var form = Connect(dongle))
            {
                var report = Ui.Get<TextBox>(form, "textBoxHW_ID");
                Ui.Click(form, "buttonReport");
                // Event i gives a line ending in 3*i, 2*i and 10+i. For example, i = 2 ends "-
                // 6/4/12".
                var events = Enumerable.Range(0, 10).Select(i => (i + 1) + "/5/2020 - " + 3 * i + "/" + 2 * i + "/" + (10 + i) + "\r\n");
                Assert.Equal("Hardware ID\r\n15/6/2019 - 45/30/14\r\n2/3/2020 - 1/5/9\r\n" + string.Concat(events), report.Text);
                Assert.True(report.Visible);
                Ui.Click(form, "buttonReport");
                Assert.False(report.Visible);
            }
        }

        [Fact]
        public void Registration_reads_both_hardware_IDs_and_asks_to_connect_when_the_device_is_gone()
        {
            using (var dongle = new Dongle())
            using (var form = Connect(dongle))
            {
                // Process.Start of the registration URL: Mono 6.8 refuses every URL.
                Assert.Throws<Win32Exception>(() => Ui.Click(form, "buttonRegistration"));
                // These reads take place before the click reaches Process.Start and throws.
                Assert.True(dongle.Printed("to 0x01: read 16 bytes at 0x026000, CRC good"));
                Assert.True(dongle.Printed("to 0x01: read 16 bytes at 0x02D800, CRC good"));

                dongle.Stop();
                Assert.True(Ui.WaitFor(() => Ui.Get<Label>(form, "Device_upgrade_label4").Text == "Disconnected", 5000));
                string message = null;
                // The message box is modal, so Click does not return until it closes. This timer
                // ticks inside the box's message loop, reads its private msgbox_text field and
                // closes it, which lets Click return.
                var closer = new Timer { Interval = 200 };
                closer.Tick += (sender, e) =>
                {
                    foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
                    {
                        message = (string)box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box);
                        box.Close();
                    }
                };
                closer.Start();
                Ui.Click(form, "buttonRegistration");
                closer.Dispose();
                Assert.Equal("Please connect the NS-START Pocket V2", message);
            }
        }

        [Fact]
        public void Crc_check_and_erase_update_flag_requests_reach_the_device_with_a_good_CRC()
        {
            using (var dongle = new Dongle())
            using (var form = Connect(dongle))
            {
                // Index 2 is the tab with the CRC-check and update-flag buttons.
                Ui.Get<TabControl>(form, "tabControl").SelectedIndex = 2;
                Ui.Click(form, "buttonCRC");
                Assert.True(dongle.Printed("to 0x02: CRC check 0x020000-0x023000, CRC good"));
                Ui.Click(form, "buttonFlag");
                Assert.True(dongle.Printed("to 0x02: erase update flag, CRC good"));
            }
        }

        // A device that answers every read request with the same reply.
        static byte[] Reply(Main form, byte[] data, bool goodCrc)
        {
            // The frame's total length is 14 + n. Byte 9 holds the packet length, followed by
            // address 0x01 and the read command 0x10. For n = 4 the length is 18, and
            // NSCOMport_Receive copies 18 - 14 = 4 data bytes from byte 12.
            var frame = new List<byte> { 0x26, 0, (byte)(14 + data.Length), 0, (byte)data.Length, 0xF2, 0, (byte)(6 + data.Length), 0x7F, (byte)(4 + data.Length), 0x01, 0x10 };
            frame.AddRange(data);
            UInt16 crc = 0xFFFF;
            // The CRC covers byte 9 up to the last data byte, the same range that
            // NSCOMport_Receive checks.
            for (int i = 9; i < frame.Count; i++) crc = (UInt16)Ui.Call(form, "culCalcCRC", frame[i], crc);
            // XOR with 0x0101 changes both CRC bytes, so the form's comparison fails.
            if (!goodCrc) crc ^= 0x0101;
            frame.Add((byte)(crc >> 8));
            frame.Add((byte)crc);
            return frame.ToArray();
        }

        static void Answer(string devicePort, byte[] reply)
        {
            // Opens the far end of the pair. A buffer size of 1 keeps replies from waiting in the
            // stream's buffer.
            var device = new FileStream(devicePort, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            Task.Run(() =>
            {
                var request = new byte[19];
                try
                {
                    // Each read of up to 19 bytes is taken as one request and answered once with
                    // the same reply.
                    while (device.Read(request, 0, 19) > 0)
                    {
                        device.Write(reply, 0, reply.Length);
                        device.Flush();
                    }
                }
                catch (IOException)
                {
                    // The pair is gone.
                }
            });
        }

        // Opens Main on a bare socat pair and stops its connection loop once the port is open.
        static Main OpenOnPair(Dongle pair)
        {
            var form = Ui.Open("English", pair.Port);
            Assert.True(Ui.WaitFor(() => Ui.Get<Label>(form, "labelUSB_connectivity").Text == "Connected", 5000));
            // Stopping the timer keeps the loop's own reads from taking the replies that are meant
            // for the test's requests.
            Ui.Call(form, "Stop_Timer2");
            return form;
        }

        [Fact]
        public void Read_request_gives_zeros_and_no_tries_left_without_a_reply_or_with_a_wrong_CRC()
        {
            using (var pair = new Dongle(withDevice: false))
            using (var form = OpenOnPair(pair))
            {
                // The port opens but nothing answers: the dongle shows Connected, the device not.
                Assert.Equal("Disconnected", Ui.Get<Label>(form, "Device_upgrade_label4").Text);
                // No reply comes, so 3 tries of 100 ms each run out and the buffer stays all
                // zeros.
                Assert.Equal(new byte[16], (byte[])Ui.Call(form, "Send_Read_Memory_Adress", 0x20, 16, 100));
                Assert.Equal(0, Ui.Get<int>(form, "Rx_Retry"));

                // A reply with a bad CRC is dropped, so the result is the same as with no reply at
                // all.
                Answer(pair.Port + ".device", Reply(form, new byte[] { 0xAA, 0xBB, 0xCC, 0xDD }, false));
                Assert.Equal(new byte[4], (byte[])Ui.Call(form, "Send_Read_Memory_Adress", 0x20, 4, 100));
                Assert.Equal(0, Ui.Get<int>(form, "Rx_Retry"));
            }
            // A fresh pair is needed because the earlier Answer task still holds the first pair
            // and answers with the bad CRC.
            using (var pair = new Dongle(withDevice: false))
            using (var form = OpenOnPair(pair))
            {
                // The same reply with its good CRC is taken.
                Answer(pair.Port + ".device", Reply(form, new byte[] { 0xAA, 0xBB, 0xCC, 0xDD }, true));
                Assert.Equal(new byte[] { 0xAA, 0xBB, 0xCC, 0xDD }, (byte[])Ui.Call(form, "Send_Read_Memory_Adress", 0x20, 4, 100));
                // A reply on the first try breaks the loop with Rx_Retry still at 3.
                Assert.True(Ui.Get<int>(form, "Rx_Retry") > 0);
            }
        }
    }
}
