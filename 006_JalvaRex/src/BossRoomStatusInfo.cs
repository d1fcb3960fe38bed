/*
 * Plain data holder for a room status entry: four string values, including the money and status
 * ones, each stored and returned as given with no parsing or validation.
 */
using System;

namespace JalvaRex
{
    public class BossRoomStatusInfo
    {
        private String _czzlNo;
        /// <summary>
        /// Money is kept as text, so any numeric handling is left to whoever reads it.
        /// </summary>
        private String _ddMoney;
        private String _status;
        private String _ddNo;

        public String czzlNo
        {
            get
            {
                return _czzlNo;
            }
            set
            {
                _czzlNo = value;
            }
        }

        public String ddMoney
        {
            get
            {
                return _ddMoney;
            }
            set
            {
                _ddMoney = value;
            }
        }

        public String status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }

        public String ddNo
        {
            get
            {
                return _ddNo;
            }
            set
            {
                _ddNo = value;
            }
        }
    }
}
