/*
 * Bundles one boss_data_update_records entry with a list of mem_data rows and an integer sortNum.
 */
using System.Collections.Generic;
using GarviTro;
namespace JalvaRex.API.UploadMember
{
    public class MemdataModel
    {
        public boss_data_update_records jlModel;
        public List<mem_data> memDataList;
        public int sortNum;
    }
}
