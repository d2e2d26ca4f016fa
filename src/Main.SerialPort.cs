using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace WindowsFormsApplication1
{
    public partial class Main : Form
    {
        // Bytes received and not yet framed, and the data of the memory read in progress.
        private List<byte> NSCOMport_Received = new List<byte>();
        private byte[] NSCOMport_Read_Data = new byte[0];

        // One byte's step of the radio's CRC-16: polynomial 0x8005, most significant bit first.
        private UInt16 culCalcCRC(byte crcData, UInt16 crcReg)
        {
            for (int i = 0; i < 8; i++)
            {
                bool feedback = ((crcReg & 0x8000) != 0) != ((crcData & 0x80) != 0);
                crcReg = (UInt16)(crcReg << 1);
                if (feedback) crcReg ^= 0x8005;
                crcData = (byte)(crcData << 1);
            }
            return crcReg;
        }

        // Runs a port operation when the port is open; a port error closes it, which the
        // connection loop then shows as Disconnected.
        private void NSCOMport_Try(Action operation)
        {
            try
            {
                if (NSCOMport.IsOpen) operation();
            }
            catch (Exception)
            {
                NSCOMport.Close();
            }
        }

        private void NSCOMport_DiscardInBuffer()
        {
            NSCOMport_Received.Clear();
            NSCOMport_Try(NSCOMport.DiscardInBuffer);
        }

        private void NSCOMport_DiscardOutBuffer()
        {
            NSCOMport_Try(NSCOMport.DiscardOutBuffer);
        }

        private void COM_Port_Send(byte[] frame, int length)
        {
            NSCOMport_Try(delegate { NSCOMport.Write(frame, 0, length); });
        }

        // Mono never raises DataReceived, so the wait loop reads the port itself. A reply has the
        // framing of a request: 0x26, the frame length in bytes 1-2, the radio packet from byte 9
        // (address, command, data) and its CRC in the last two bytes.
        private void NSCOMport_Receive()
        {
            NSCOMport_Try(delegate
            {
                while (NSCOMport.BytesToRead > 0) NSCOMport_Received.Add((byte)NSCOMport.ReadByte());
            });
            while (NSCOMport_Received.Count >= 3)
            {
                int length = NSCOMport_Received[1] << 8 | NSCOMport_Received[2];
                if ((NSCOMport_Received[0] != 0x26) || (length < 14))
                {
                    NSCOMport_Received.RemoveAt(0);
                    continue;
                }
                if (NSCOMport_Received.Count < length) return;
                byte[] frame = NSCOMport_Received.GetRange(0, length).ToArray();
                NSCOMport_Received.RemoveRange(0, length);
                UInt16 CRC16 = 0xFFFF;
                for (int i = 9; i < length - 2; i++)
                {
                    CRC16 = culCalcCRC(frame[i], CRC16);
                }
                // A reply whose CRC is wrong is ignored.
                if ((frame[length - 2] != (Byte)(CRC16 >> 8)) || (frame[length - 1] != (Byte)CRC16)) continue;
                if (frame[11] == READ_MEMORY_ADRESS_FROM)
                {
                    Array.Copy(frame, 12, NSCOMport_Read_Data, 0, Math.Min(length - 14, NSCOMport_Read_Data.Length));
                    COM_Port_Received_READ_MEMORY_ADRESS_FROM = true;
                }
            }
        }

        // Reads count bytes of the device's memory; they stay zero when no reply came, and
        // Rx_Retry, the tries left, is then 0.
        private byte[] Send_Read_Memory_Adress(int mem_adress, int number_data_to_read, int timeout_ms)
        {
            NSCOMport_Read_Data = new byte[number_data_to_read];
            byte[] send_request = { 0x26, 0, 19, 0, 0, 0xF2, 0, 0x0B, 0x7F, 9, CC2500_NS_DEVICE_ADDRESS, READ_MEMORY_ADRESS_FROM,
                (Byte)(mem_adress >> 16), (Byte)(mem_adress >> 8), (Byte)mem_adress,
                (Byte)(number_data_to_read / 0x100), (Byte)(number_data_to_read % 0x100), 0, 0 };
            UInt16 CRC16 = 0xFFFF;
            for (int i = 9; i <= 16; i++)
            {
                CRC16 = culCalcCRC(send_request[i], CRC16);
            }
            send_request[17] = (Byte)(CRC16 >> 8);
            send_request[18] = (Byte)CRC16;

            for (Rx_Retry = 3; Rx_Retry > 0; Rx_Retry--)
            {
                COM_Port_Received_READ_MEMORY_ADRESS_FROM = false;
                COM_Port_Send(send_request, 19);
                DateTime waitTill = DateTime.Now.AddMilliseconds(timeout_ms);
                while (!COM_Port_Received_READ_MEMORY_ADRESS_FROM && (DateTime.Now < waitTill))
                {
                    Wait_ms(5);
                    NSCOMport_Receive();
                }
                if (COM_Port_Received_READ_MEMORY_ADRESS_FROM) break;
            }
            return NSCOMport_Read_Data;
        }

        private void Start_Timer2()
        {
            timer2.Start();
        }

        private void Stop_Timer2()
        {
            timer2.Stop();
        }

        // The connection loop: opens the dongle's port, then reads the device's serial number.
        private void timer2_Tick(object sender, EventArgs e)
        {
            Stop_Timer2();
            byte[] serial_number = new byte[4];
            Rx_Retry = 0;
            try
            {
                if (!NSCOMport.IsOpen)
                {
                    NSCOMport.PortName = param_user.com_port;
                    NSCOMport.Open();
                }
                serial_number = Send_Read_Memory_Adress(EEPROM_ADD_SERIAL_NUMBER, 4, 400);
            }
            catch (Exception)
            {
                // The port can't be opened: the dongle is missing.
            }
            bool french = (param_user.language == "Francais");
            if (NSCOMport.IsOpen)
            {
                Communication_State = USB_COMMUNICATION_STATE_MACHINE.CONNECTED;
                Set_Text_labelUSB_connectivity(french ? "Connecté" : "Connected");
                Set_DevUpgrade_Label2(french ? "Connecté" : "Connected");
            }
            else
            {
                Communication_State = USB_COMMUNICATION_STATE_MACHINE.DISCONNECTED;
                Set_Text_labelUSB_connectivity(french ? "Déconnecté" : "Disconnected");
                Set_DevUpgrade_Label2("Disconnected");
            }
            if (Rx_Retry > 0)
            {
                NS_Device_Communication_State = LORVATRA_DEVICE_COMMUNICATION_STATE_MACHINE.CONNECTED;
                NS_Device_Serial_Number = BitConverter.ToUInt32(serial_number, 0).ToString();
                Set_Connected_Device_ID_Label4(french ? "Connecté" : "Connected");
            }
            else
            {
                NS_Device_Communication_State = LORVATRA_DEVICE_COMMUNICATION_STATE_MACHINE.DISCONNECTED;
                NS_Device_Serial_Number = "";
                Set_Connected_Device_ID_Label4("Disconnected");
            }
            Set_text_serial_number(NS_Device_Serial_Number);
            Start_Timer2();
        }
    }
}
