using System;
using System.Text;
using Mwrf32;

namespace QuaviNex.Device
{
    /// <summary>
    /// The M1 member card at the MWRF32 card reader. The static fields hold the member card last
    /// read (card number, member and balances as text); clearVipCardInfo empties them when no
    /// valid card is present. An instance drives the reader: InitIC opens it (IcDev is the reader
    /// handle, negative when the reader could not be opened), ExitIC closes it. The card keeps the
    /// card ID, the shop ID and the card kind in blocks 4, 5 and 6 (sector 1), 16 ASCII bytes
    /// each; the card password and the modify password go into the sector trailer (block 7).
    /// </summary>
    public class MwrfCard
    {
        public static string m1SerialNumber = "";
        public static string vipCardID = "";
        public static string vipShopID = "";
        public static string vipCardKind = "";
        public static string vipCardTypeName = "";
        public static string vipUserName = "";
        public static string vipUserPhone = "";
        public static string vipLeaveSumMoney = "0";
        public static string vipLeaveZengSong = "0";
        public static string vipUseMoney = "0";

        private const int Sector = 1;
        private const int BlockCardID = 4;
        private const int BlockShopID = 5;
        private const int BlockCardKind = 6;
        private const int BlockTrailer = 7;

        public int IcDev { get; private set; }

        public static void clearVipCardInfo()
        {
            m1SerialNumber = "";
            vipCardID = "";
            vipShopID = "";
            vipCardKind = "";
            vipCardTypeName = "";
            vipUserName = "";
            vipUserPhone = "";
            vipLeaveSumMoney = "0";
            vipLeaveZengSong = "0";
            vipUseMoney = "0";
        }

        public void InitIC(short port, int baudRate)
        {
            IcDev = Mwrf32Reader.Open(port, baudRate);
        }

        public void ExitIC()
        {
            if (IcDev >= 0)
            {
                Mwrf32Reader.Close(IcDev);
            }
            IcDev = 0;
        }

        public void Beep()
        {
            Mwrf32Reader.Beep(IcDev, 10);
        }

        /// <summary>
        /// Loads the sector key into the reader; null loads the factory default key (six 0xFF).
        /// </summary>
        public bool LoadKey(string key)
        {
            return IcDev >= 0 && Mwrf32Reader.LoadKey(IcDev, Sector, KeyBytes(key)) == 0;
        }

        /// <summary>
        /// Writes the card password as key A of the sector: 0 when written, 1 when the password is
        /// not usable, 2 when the card refuses the write.
        /// </summary>
        public int WriteICCardPassword(string password)
        {
            if (IcDev < 0 || string.IsNullOrEmpty(password))
            {
                return 1;
            }
            byte[] trailer = new byte[16];
            if (Mwrf32Reader.ReadBlock(IcDev, BlockTrailer, trailer) != 0)
            {
                return 2;
            }
            Array.Copy(KeyBytes(password), 0, trailer, 0, 6);
            return Mwrf32Reader.WriteBlock(IcDev, BlockTrailer, trailer) == 0 ? 0 : 2;
        }

        /// <summary>
        /// Writes the modify password as key B of the sector.
        /// </summary>
        public bool WriteModifyPassword(string password)
        {
            byte[] trailer = new byte[16];
            if (IcDev < 0 || Mwrf32Reader.ReadBlock(IcDev, BlockTrailer, trailer) != 0)
            {
                return false;
            }
            Array.Copy(KeyBytes(password), 0, trailer, 10, 6);
            return Mwrf32Reader.WriteBlock(IcDev, BlockTrailer, trailer) == 0;
        }

        /// <summary>
        /// Reads the card into the static fields; false when no card could be read.
        /// </summary>
        public bool readCard(string password, bool isPlayBeep)
        {
            string cardID, shopID, cardKind;
            if (IcDev < 0 || !ReadText(BlockCardID, out cardID) || !ReadText(BlockShopID, out shopID) || !ReadText(BlockCardKind, out cardKind))
            {
                return false;
            }
            vipCardID = cardID;
            vipShopID = shopID;
            vipCardKind = cardKind;
            if (isPlayBeep)
            {
                Beep();
            }
            return true;
        }

        /// <summary>
        /// Writes the member card held in the static fields onto the card.
        /// </summary>
        public bool writeCard(string password, bool isPlayBeep)
        {
            if (IcDev < 0 || !WriteText(BlockCardID, vipCardID) || !WriteText(BlockShopID, vipShopID) || !WriteText(BlockCardKind, vipCardKind))
            {
                return false;
            }
            if (isPlayBeep)
            {
                Beep();
            }
            return true;
        }

        private bool ReadText(int block, out string text)
        {
            byte[] data = new byte[16];
            text = "";
            if (Mwrf32Reader.ReadBlock(IcDev, block, data) != 0)
            {
                return false;
            }
            text = Encoding.ASCII.GetString(data).TrimEnd('\0', ' ');
            return true;
        }

        private bool WriteText(int block, string text)
        {
            byte[] data = new byte[16];
            byte[] bytes = Encoding.ASCII.GetBytes(text ?? "");
            Array.Copy(bytes, data, Math.Min(bytes.Length, 16));
            return Mwrf32Reader.WriteBlock(IcDev, block, data) == 0;
        }

        /// <summary>
        /// A 6-byte key from its 12 hex digits; null or unusable text gives the factory key.
        /// </summary>
        private static byte[] KeyBytes(string key)
        {
            byte[] bytes = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
            if (key != null && key.Length == 12)
            {
                for (int i = 0; i < 6; i++)
                {
                    if (!byte.TryParse(key.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber, null, out bytes[i]))
                    {
                        return new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
                    }
                }
            }
            return bytes;
        }
    }
}
