/*
 * Partial code of the main form that keeps the status display in step with a serial-connected
 * device and sends it framed commands. The Set_ methods can be called from any thread; each
 * re-enters itself on the UI thread before changing a control. The frame builders fill a
 * fixed-size byte array, add a CRC computed by culCalcCRC and pass it to COM_Port_Send after
 * clearing the port buffers. The click handlers read param_user.language for localized text and,
 * for device reads, need both Communication_State and NS_Device_Communication_State to be
 * CONNECTED. After each read they check Rx_Retry, and Report_box_click pauses Timer2 around its
 * reads.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Ports;
using System.Diagnostics;
using WindowsFormsApplication.Properties;

namespace WindowsFormsApplication1
{
    public partial class Main : System.Windows.Forms.Form
    {
        private void Set_DevUpgrade_Label2(string text)
        {
            // When called off the UI thread, the method calls itself again through Invoke, which
            // blocks until the UI thread has run it, so the label is only ever touched on the
            // thread that owns it.
            if (this.Device_upgrade_label2.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(Set_DevUpgrade_Label2);
                this.Invoke(d, new object[] { text });                
            }
            else
            {
                // The colour is picked from the English word before any translation, so callers
                // must pass "Disconnected" in English even when the interface is French.
                if (text == "Disconnected")
                {
                    Device_upgrade_label2.ForeColor = Color.Red;
                }
                else
                    Device_upgrade_label2.ForeColor = Color.Lime;
                if(param_user.language == "Francais") if(text == "Disconnected") { text = "Déconnecté"; }
                Device_upgrade_label2.Text = text;
            }
        }

        private void Set_ProgressBarGPSVisible(string text)
        {
            if (this.progressBarGPS.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(Set_ProgressBarGPSVisible);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                // Only the exact string "true" shows the bar; any other value, including "True",
                // hides it.
                if(text == "true")progressBarGPS.Visible = true;
                else progressBarGPS.Visible = false;                
            }

        }

        #region Local Functions

        private void Set_Connected_Device_ID_Label4(string text)
        {
            if (this.Device_upgrade_label4.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(Set_Connected_Device_ID_Label4);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                // Colour is chosen on the incoming English text first; the update prompt overrides
                // it with red further down.
                if (text == "Disconnected")
                {
                    Device_upgrade_label4.ForeColor = Color.Red;
                }
                else
                    Device_upgrade_label4.ForeColor = Color.Lime;
                // The label's current text, not the incoming one, decides the update case: once it
                // shows the update prompt, any new text is replaced by that prompt in the active
                // language, so the prompt stays until the label text changes another way.
                if(param_user.language == "Francais")
                {
                    if (text == "Disconnected") { text = "Déconnecté"; }
                    if (Device_upgrade_label4.Text == "Please update") { text = "Mettre à jour"; }
                }
                else { if (Device_upgrade_label4.Text == "Mettre à jour") { text = "Please update"; } } 
                if (text == "Mettre à jour") Device_upgrade_label4.ForeColor = Color.Red;
                
                if (text == "Please update") Device_upgrade_label4.ForeColor = Color.Red;

                Device_upgrade_label4.Text = text;
            }
        }


        private void Set_text_serial_number(string text)
        {
            if (this.label10_Serial_Number.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(Set_text_serial_number);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                label10_Serial_Number.Text = text;

                // A null argument is not equal to "", so null leaves both labels visible with no
                // text.
                if (text == "")
                {
                    label10_Serial_Number.Visible = false;
                    label_SN.Visible = false;
                }
                else
                {
                    label10_Serial_Number.Visible = true;
                    label_SN.Visible = true;
                }
            }
        }

        private void Set_Text_labelUSB_connectivity(string text)
        {
            if (this.labelUSB_connectivity.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(Set_Text_labelUSB_connectivity);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                this.labelUSB_connectivity.Text = text;
                // Both the English and French words count as connected. The antenna picture is
                // shown here but never hidden by this method.
                if ((text == "Connected") || (text == "Connecté"))
                {
                    labelUSB_connectivity.ForeColor = Color.Lime;
                    pictureBoxantenna.Visible = true;
                }
                else
                {
                    labelUSB_connectivity.ForeColor = Color.Red;
                }
            }
        }

        private void Wait_ms(int value)
        {
            // The loop keeps calling DoEvents until the deadline passes, so the UI stays
            // responsive while the caller waits; event handlers can run re-entrantly during the
            // wait.
            DateTime waitTill = DateTime.Now;
            waitTill = waitTill.AddMilliseconds(value);
            while (DateTime.Now.CompareTo(waitTill) < 0)
                Application.DoEvents(); //for do other things in background
        }
        private void CRC_Rq(object sender, EventArgs e)
        {
            int NS360RC_Command_Parameter_size = 0;
            int Payload_Size = (NS360RC_Command_Parameter_size);
            byte[] send_request = new byte[20];
            // Every frame in this file has the same header: 0x26, total length big-endian in bytes
            // 1-2, payload size in bytes 3-4, then fixed bytes. In each frame here, byte 7 equals
            // the total length minus 8 and byte 9 the total length minus 10 (20 gives 0x0C and
            // 0x0A).
            send_request[0] = 0x26;
            send_request[1] = 20 / 0x100;
            send_request[2] = 20;
            send_request[3] = (Byte)(Payload_Size / 0x100);
            send_request[4] = (Byte)(Payload_Size);

            send_request[5] = 0xF2;
            send_request[6] = 0;

            send_request[7] = 0x0C;
            send_request[8] = (Byte)(0x7F);
            send_request[9] = 0x0A;


            send_request[10] = CC2500_NS360RC_DEVICE_ADDRESS;
            send_request[11] = NS360RC_CRC_CHECK_RQ;

            // The start and end addresses of the range to check are packed big-endian into three
            // bytes each after the command byte; 0x020000 gives 0x02, 0x00, 0x00.
            int crc_start_address = 0x020000;
            int crc_end_address = 0x023000;

            send_request[12] = (Byte)(crc_start_address >> 16);
            send_request[13] = (Byte)(crc_start_address >> 8);
            send_request[14] = (Byte)(crc_start_address);

            send_request[15] = (Byte)(crc_end_address >> 16);
            send_request[16] = (Byte)(crc_end_address >> 8);
            send_request[17] = (Byte)(crc_end_address);
            UInt16 CRC16;
            CRC16 = 0xFFFF;
            // The CRC starts from 0xFFFF and covers bytes 9 through 17, so every byte written
            // between them must be set before this loop runs.
            for (Byte i = 9; i <= 17; i++)
            {
                CRC16 = culCalcCRC(send_request[i], CRC16);
            }
            // The CRC is stored high byte first, so 0xABCD becomes 0xAB then 0xCD in the last two
            // bytes.
            send_request[18] = (Byte)(CRC16 >> 8);
            send_request[19] = (Byte)(CRC16);

            // Both buffers are cleared first so a leftover reply from an earlier command is not
            // read as the answer to this one.
            NSCOMport_DiscardInBuffer();
            NSCOMport_DiscardOutBuffer();

            COM_Port_Send(send_request, 20);
        }
        private void flag_upgrade_button(object sender, EventArgs e)
        {
            int NS360RC_Command_Parameter_size = 0;
            int Payload_Size = (NS360RC_Command_Parameter_size);
            // The frame length 14 is both the array size and the value sent in bytes 1-2;
            // changing one without the other breaks the frame.
            byte[] send_request = new byte[14];
            send_request[0] = 0x26;
            send_request[1] = 14 / 0x100;
            send_request[2] = 14;
            send_request[3] = (Byte)(Payload_Size / 0x100);
            send_request[4] = (Byte)(Payload_Size);

            send_request[5] = 0xF2;
            send_request[6] = 0;

            // Same header layout as the CRC request, with the length-derived bytes recomputed for
            // 14: byte 7 is 6 and byte 9 is 4.
            send_request[7] = 0x06;
            send_request[8] = (Byte)(0x7F);
            send_request[9] = 4;

            send_request[10] = CC2500_NS360RC_DEVICE_ADDRESS;
            send_request[11] = NS360RC_ERASE_FIRMWARE_UPDATE_FLAG_RQ;

            UInt16 CRC16;
            CRC16 = 0xFFFF;
            // With no parameters the CRC covers only bytes 9 up to the command byte at 11, and
            // its two bytes fill the next two slots.
            for (Byte i = 9; i <= 11; i++)
            {
                CRC16 = culCalcCRC(send_request[i], CRC16);
            }
            send_request[12] = (Byte)(CRC16 >> 8);
            send_request[13] = (Byte)(CRC16);

            COM_Port_Send(send_request, 14);
        }

        private void linkclicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

            string targetURL = "www.nova-sail.com";
            // Marks the link as visited so it is drawn in the visited colour; Process.Start hands
            // the address to the shell, which opens it in the default browser.
            e.Link.Visited = true;

            // Navigate to a URL.
            Process.Start(targetURL);
        }

        private void pictureBoxfrench_Click(object sender, EventArgs e)
        {
            // Returning when the language is already active avoids rerunning Switch_to_Language
            // for nothing.
            if (param_user.language == "Francais") return;
            else{
                    param_user.language = "Francais";
                    Switch_to_Language(param_user.language);
                }
        }

        private void pictureBoxenglish_Click(object sender, EventArgs e)
        {
            if (param_user.language == "English") return;
            else {
                    param_user.language = "English";
                    Switch_to_Language(param_user.language);
                  }            
        }

        private void comboBoxCalibindexnew(object sender, EventArgs e)
        {
            // Only the third entry, index 2, shows the note about a prior manual calibration;
            // every other choice hides it.
            if (comboBoxCalib.SelectedIndex == 2)
            {
                if (param_user.language == "Francais") labelcalibinfo.Text = "Le calibrage manuel doit avoir été effectué au moins 1 fois";
                else labelcalibinfo.Text = "A prior manual calibation must have been done";
                labelcalibinfo.Visible = true;
            }
            else labelcalibinfo.Visible = false;
        }
        #endregion

        private void MainTabindexchanged(object sender, TabControlCancelEventArgs e)
        {
            // Both checks run, so when the GPS and flash bars are visible together, the flash tab,
            // index 3, is the one left selected. Any tab change also hides the hardware ID box.
            if (progressBarGPS.Visible == true) tabControl.SelectedIndex = 1; //gps
            if(progressBarFlash.Visible == true) tabControl.SelectedIndex = 3;//flash
            textBoxHW_ID.Visible = false;
        }


        private void helpToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void help_click(object sender, EventArgs e)
        {
            string currpath = Application.StartupPath;
            // The help file is looked up beside the executable; textBoxHelp is only the parent
            // control for the help window.
            Help.ShowHelp(textBoxHelp, "file://" + currpath + @"\Help.chm");
        }

        private void Report_box_click(object sender, EventArgs e)
        {
            if ((Communication_State == Main.USB_COMMUNICATION_STATE_MACHINE.CONNECTED)
                && (NS_Device_Communication_State == Main.LORVATRA_DEVICE_COMMUNICATION_STATE_MACHINE.CONNECTED))
            {

                // A second click while the box is shown hides it and sends nothing, so the handler
                // works as a toggle.
                if (textBoxHW_ID.Visible == true){ textBoxHW_ID.Visible = false; return; }

                textBoxHW_ID.Visible = true;
                byte[] Received_data;
                // Timer2 is stopped so its own traffic cannot interleave with these reads; every
                // path after this point must call Start_Timer2 again.
                Stop_Timer2();

                NSCOMport_DiscardInBuffer();
                NSCOMport_DiscardOutBuffer();

                Received_data = Send_Read_Memory_Adress(EEPROM_ADD_DATE_USE_LAST_TIME_START, 16, 400);
                int h, m, s, y, M, d;
                int th, tm, fr;
                int tf, tff, tt;
                // The 16-byte block is decoded by position: bytes 0-2, 4-5 and 8-10 are single
                // values, and bytes 6-7 and 14-15 are little-endian 16-bit values, so 0x34 at byte
                // 6 and 0x12 at byte 7 give 0x1234. Bytes 3 and 11 are not used.
                h = Received_data[0];
                m = Received_data[1];
                s = Received_data[2];

                y = Received_data[7] << 8 | Received_data[6];
                M = Received_data[5];
                d = Received_data[4];

                th = Received_data[8];
                tm = Received_data[9];
                fr = Received_data[10];

                tf = Received_data[15] << 8 | Received_data[14];
                tff = Received_data[13];
                tt = Received_data[12];

                // A zero Rx_Retry is taken as a failed read: the timer is restarted and the box
                // keeps whatever text it had.
                if (Rx_Retry == 0) { Start_Timer2(); return; }

                textBoxHW_ID.Visible = true;
                textBoxHW_ID.Text = "Hardware ID\r\n";
                // Each line prints the three fields of a group in reverse order of their byte
                // positions, separated by slashes.
                textBoxHW_ID.Text += d + "/" + M + "/" + y + " - " + s + "/" + m + "/" + h + "\r\n"
                    + tt + "/" + tff + "/" + tf + " - " + fr + "/" + tm + "/" + th + "\r\n";


                NSCOMport_DiscardInBuffer();
                NSCOMport_DiscardOutBuffer();

                // The second read fetches ten records of 8 bytes each, 80 bytes in all, from the
                // event area.
                Received_data = Send_Read_Memory_Adress(FLASH_ACC_EVENT_SYSTEM_START_ADDR, 8 * 10, 400);

                // The timer is restarted before the retry check so the early return below cannot
                // leave it stopped.
                Start_Timer2(); //always has to be restarted before returning !
                if (Rx_Retry == 0) return;
                for(int i = 0; i < 10; i ++)
                {
                    // Record i starts at 8*i: bytes 0 and 1 are single values, bytes 2-3 a
                    // little-endian 16-bit value and bytes 4-6 three more single values. Byte 7 of
                    // each record is not shown.
                    h = Received_data[4 + 8 * i];
                    m = Received_data[5 + 8 * i];
                    s = Received_data[6 + 8 * i];

                    y = Received_data[3 + 8 * i] << 8 | Received_data[2 + 8 * i];
                    M = Received_data[1 + 8 * i];
                    d = Received_data[0 + 8 * i];

                    textBoxHW_ID.Text += d + "/" + M + "/" + y + " - " + s + "/" + m + "/" + h + "\r\n";
                }
            }

        }

        private void chk_updates(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string targetURL;
            // The download page is chosen by the current language; the handler does not check the
            // connection state.
            if (param_user.language == "Francais") targetURL = "www.nova-sail.com/fr/Downloads.php";
            else targetURL = "www.nova-sail.com/en/Downloads.php";
            Process.Start(targetURL);
        }

        private string Read_MemorydeviceSignatures(int mem_adress, int number_data_to_read)
        {

            // Null is returned when either link is not connected, so callers must handle null.
            if ((Communication_State == Main.USB_COMMUNICATION_STATE_MACHINE.CONNECTED)
                && (NS_Device_Communication_State == Main.LORVATRA_DEVICE_COMMUNICATION_STATE_MACHINE.CONNECTED))
            {
                #region sending memory adress

                int NS360RC_Command_Size;
                NS360RC_Command_Size = 19;

                byte[] send_request = new byte[NS360RC_Command_Size];
                send_request[0] = 0x26;
                send_request[1] = (Byte)(NS360RC_Command_Size / 0x100);
                send_request[2] = (Byte)(NS360RC_Command_Size);
                send_request[3] = (Byte)(0 / 0x100);
                send_request[4] = (Byte)(0);

                send_request[5] = 0xF2;
                send_request[6] = 0;
                send_request[7] = (Byte)(0x0B);

                send_request[8] = (Byte)(0x7F);
                send_request[9] = (Byte)(9);

                send_request[10] = CC2500_NS_DEVICE_ADDRESS;
                send_request[11] = READ_MEMORY_ADRESS_FROM;

                // The address is packed into three bytes, big-endian, and the count into two; a
                // count of 16 gives 0x00 then 0x10.
                send_request[12] = (Byte)(mem_adress >> 16);
                send_request[13] = (Byte)(mem_adress >> 8);
                send_request[14] = (Byte)(mem_adress);

                send_request[15] = (Byte)(number_data_to_read / 0x100);
                send_request[16] = (Byte)(number_data_to_read % 0x100);

                UInt16 CRC16;
                CRC16 = 0xFFFF;
                // Here the CRC covers bytes 9 to 16, the last parameter byte, and fills bytes
                // 17-18.
                for (Byte i = (Byte)9; i <= (Byte)16; i++) //16 is the last byte of datas
                {
                    CRC16 = culCalcCRC(send_request[i], CRC16);
                }
                send_request[17] = (Byte)(CRC16 >> 8);
                send_request[18] = (Byte)(CRC16);
                COM_Port_Received_READ_MEMORY_ADRESS_FROM = false;

                NSCOMport_DiscardInBuffer();
                NSCOMport_DiscardOutBuffer();

                #endregion

                byte[] Received_data;

                // The data itself comes from Send_Read_Memory_Adress, which takes the same address
                // and count plus a 400 value.
                Received_data = Send_Read_Memory_Adress(mem_adress, number_data_to_read, 400);

                if (Rx_Retry == 0) return null;

                NSCOMport_DiscardInBuffer();
                // BitConverter writes bytes as uppercase hex pairs joined by dashes; removing the
                // dashes turns {0x1A, 0x2B} into "1A2B".
                return BitConverter.ToString(Received_data).Replace("-", "");
            }
            return null;
        }

        private void Registration_clicked(object sender, EventArgs e)
        {
            if ((Communication_State == Main.USB_COMMUNICATION_STATE_MACHINE.CONNECTED)
                && (NS_Device_Communication_State == Main.LORVATRA_DEVICE_COMMUNICATION_STATE_MACHINE.CONNECTED))
            {
                string HW_ID1;
                string HW_ID2;
                // Each call returns a 32-character hex string for 16 bytes, or null if the read
                // fails.
                HW_ID1 = Read_MemorydeviceSignatures(155648, 16);
                HW_ID2 = Read_MemorydeviceSignatures(186368, 16);

                string targetURL;
                if (param_user.language == "Francais") targetURL = "www.nova-sail.com/fr/registration.php?device=START Pocket V2&";
                else targetURL = "www.nova-sail.com/en/registration.php?device=START Pocket V2&";

                
                // If a read returned null, C# string concatenation adds nothing, so that parameter
                // is sent empty rather than throwing an error.
                targetURL += "&tys=";
                targetURL += NS_Device_Serial_Number;
                targetURL += "&Aa=";
                targetURL += HW_ID1;
                targetURL += "&Bbb=";
                targetURL += HW_ID2;
                
                Process.Start(targetURL);
            }
            else
            {
                MessageBoxButtons buttons = MessageBoxButtons.OK;

                // Without both links connected, only a localized prompt to connect the device is
                // shown and no address is opened.
                if (param_user.language == "Francais") MessageBox.Show("Veuillez connecter le NS-START Pocket V2", "", buttons);
                else MessageBox.Show("Please connect the NS-START Pocket V2", "", buttons);
            }
        }


        private void Set_progressBarGPS_visible_state(string text)
        {
            if (this.progressBarGPS.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(Set_progressBarGPS_visible_state);
                this.Invoke(d, new object[] { text});
            }
            else
            {                   
                // Behaves like Set_ProgressBarGPSVisible: only the exact text "true" makes the bar
                // visible.
                if(text == "true")progressBarGPS.Visible = true;
                else progressBarGPS.Visible = false;                
            }

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are disposed only when called from Dispose, not from a finalizer;
            // the base class then releases the form's own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
