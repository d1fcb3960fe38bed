/*
 * Bundles three values into one parameter object: a list of bill_prestore_item entries, a status
 * string and a base_room_Info object. Each property reads and writes its own private field with no
 * checks, so each value stays null until assigned.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using GarviTro;

namespace VallaNia.Modules.BellSendClockPrintManager.BellSendClockPrint
{
    public class BellSendClockTelegraphPrintParam
    {
        /// <summary>
        /// The backing fields are hidden from the debugger's variable view, so only the matching
        /// properties appear when inspecting an instance.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<bill_prestore_item> prestoreItemModelListField;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string empStatusField;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private base_room_Info roomModelField;

        public List<bill_prestore_item> prestoreItemModelList
        {
            get
            {
                return this.prestoreItemModelListField;
            }
            set
            {
                this.prestoreItemModelListField = value;
            }
        }

        public string empStatus
        {
            get
            {
                return this.empStatusField;
            }
            set
            {
                this.empStatusField = value;
            }
        }

        public base_room_Info roomModel
        {
            get
            {
                return this.roomModelField;
            }
            set
            {
                this.roomModelField = value;
            }
        }

        /// <summary>
        /// The constructor assigns nothing, so callers must set each property they need.
        /// </summary>
        public BellSendClockTelegraphPrintParam()
        {
        }
    }
}
