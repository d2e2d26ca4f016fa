/*
 * Holds the main form's shared state: the device addresses and command codes, the two connection
 * states, the serial number, the read flags, the user settings, the unit words and the route. The
 * serial-port part of this class reads and writes that state. The constructor fills the time-zone
 * list, applies the stored language and starts timer2, which drives the connection loop. Settings
 * are saved only when the form closes. update_text_box_GPS turns the route, which is held in
 * metres, into text in the chosen units.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WindowsFormsApplication.Properties;

namespace WindowsFormsApplication1
{
    public partial class Main : Form
    {
        // Radio addresses of the device and of the NS360RC.
        private const byte CC2500_NS_DEVICE_ADDRESS = 0x01;
        private const byte CC2500_NS360RC_DEVICE_ADDRESS = 0x02;

        // Command codes.
        private const byte READ_MEMORY_ADRESS_FROM = 0x10;
        private const byte NS360RC_CRC_CHECK_RQ = 0x20;
        private const byte NS360RC_ERASE_FIRMWARE_UPDATE_FLAG_RQ = 0x21;

        // Device memory addresses.
        private const int EEPROM_ADD_SERIAL_NUMBER = 0x000010;
        private const int EEPROM_ADD_DATE_USE_LAST_TIME_START = 0x000020;
        private const int FLASH_ACC_EVENT_SYSTEM_START_ADDR = 0x03E000;

        public enum USB_COMMUNICATION_STATE_MACHINE { DISCONNECTED, CONNECTED }
        public enum LORVATRA_DEVICE_COMMUNICATION_STATE_MACHINE { DISCONNECTED, CONNECTED }

        /// <summary>
        /// timer2_Tick sets this on every pass, from whether the port is open after it tries to
        /// open it.
        /// </summary>
        private USB_COMMUNICATION_STATE_MACHINE Communication_State = USB_COMMUNICATION_STATE_MACHINE.DISCONNECTED;
        /// <summary>
        /// Set to CONNECTED only when a read got a reply, that is when Rx_Retry is still above zero
        /// afterwards.
        /// </summary>
        private LORVATRA_DEVICE_COMMUNICATION_STATE_MACHINE NS_Device_Communication_State = LORVATRA_DEVICE_COMMUNICATION_STATE_MACHINE.DISCONNECTED;
        /// <summary>
        /// Cleared to empty whenever a pass gets no reply, so the label never keeps an old number.
        /// </summary>
        private string NS_Device_Serial_Number = "";
        /// <summary>
        /// The tries left after Send_Read_Memory_Adress. The loop breaks before decrementing, so
        /// any value above 0 means a reply arrived, and 0 means all 3 tries timed out.
        /// </summary>
        private int Rx_Retry;
        /// <summary>
        /// NSCOMport_Receive sets this when a read reply with a good CRC comes in. Each try clears
        /// it before sending.
        /// </summary>
        private bool COM_Port_Received_READ_MEMORY_ADRESS_FROM;

        private delegate void SetTextCallback(string text);
        private bool timer3_active;

        /// <summary>
        /// This is the same shared instance the tests change. Assigning a value here changes memory
        /// only until Save runs.
        /// </summary>
        private Settings param_user = Settings.Default;

        /// <summary>
        /// In both languages index 0 is the metric word and index 1 the other unit.
        /// update_text_box_GPS accepts either language's word.
        /// </summary>
        private string[] item_altitude_english = { "Meters", "Feet" };
        private string[] item_altitude_french = { "Mètres", "Pieds" };
        private string[] item_distance_english = { "Meters", "Nautical Miles" };
        private string[] item_distance_french = { "Mètres", "Miles Nautiques" };

        // A point of the loaded route, in metres.
        public class Navigation_Point
        {
            public double Altitude;
            public double Distance_Run;
        }
        /// <summary>
        /// Each point is held in metres. Unit changes only alter the displayed text, never these
        /// values.
        /// </summary>
        private List<Navigation_Point> Navigations = new List<Navigation_Point>();

        public Main()
        {
            InitializeComponent();
            // Whole-hour UTC offsets.
            for (int i = -12; i <= 14; i++)
            {
                timezonecomboBox.Items.Add("UTC" + (i < 0 ? "" : "+") + i);
            }
            // Runs after InitializeComponent, because it relabels controls that must already
            // exist.
            Switch_to_Language(param_user.language);
            // The first tick starts the connection loop, and every tick restarts the timer when it
            // ends.
            Start_Timer2();
        }

        private void timezonecomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            param_user.timezone = timezonecomboBox.Text;
        }

        private void Main_FormClosed(object sender, FormClosedEventArgs e)
        {
            param_user.Save();
        }

        // Writes the route into the GPS text box in the chosen units (either language's word).
        private void update_text_box_GPS(List<Navigation_Point> route)
        {
            // A factor of 1 leaves metres as they are. Any unit word other than the two matched
            // here is treated as metres.
            double altitude_unit = 1;
            double distance_unit = 1;
            if ((param_user.altitude == "Feet") || (param_user.altitude == "Pieds")) altitude_unit = 0.3048;
            if ((param_user.distance == "Nautical Miles") || (param_user.distance == "Miles Nautiques")) distance_unit = 1852;
            string text = "";
            for (int i = 0; i < route.Count; i++)
            {
                // For example, Altitude 304.8 with Feet gives 304.8 / 0.3048 = "1000.0", and
                // Distance_Run 3704 with Nautical Miles gives 3704 / 1852 = "2.00". The unit word
                // is printed exactly as it is stored.
                text += (i + 1) + ": " + (route[i].Altitude / altitude_unit).ToString("0.0") + " " + param_user.altitude
                    + " - " + (route[i].Distance_Run / distance_unit).ToString("0.00") + " " + param_user.distance + "\r\n";
            }
            // Replaces the whole text, so an empty route clears the box.
            textBoxGPS.Text = text;
        }
    }
}
