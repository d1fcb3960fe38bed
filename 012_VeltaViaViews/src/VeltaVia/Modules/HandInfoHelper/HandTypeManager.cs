/*
 * Builds the hand type list for display. The list starts with a fixed entry with pk 0. If this
 * workstation's IsAllHandType parameter is "1", only hand types named in its comma-separated
 * HandType parameter are added. Otherwise every hand type from HandManager is added. Both
 * parameters are read for the site number found from this machine's MAC address.
 */
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.FrontSettingManagement;
using VeltaVia.Modules.Common;
using System.Linq;
using QuaviNex.Common;

namespace VeltaVia.Modules.HandInfoHelper
{
    /// <summary>
    /// 手牌的类型管理
    /// </summary>
    public class HandTypeManager
    {
 
        /// <summary>
        /// 获得手牌类型信息
        /// </summary>
        /// <returns>返回手牌类型信息列表</returns>
        public static List<base_hand_type> GetShowHandType()
        {
            List<base_hand_type> handTypeInfoList = new List<base_hand_type>();
            // The pk 0 entry is added before any lookup, so the result is never empty. If no hand
            // types exist, this entry is the only item.
            base_hand_type allHandType=new base_hand_type();
            allHandType.pk=0;
            allHandType.v_name="全部";
            handTypeInfoList.Add(allHandType);

            var baseHandType = HandManager.Instance.GetHandTypeModelList();

            if (baseHandType == null || baseHandType.Count == 0)
            {
                return handTypeInfoList;
            }

            // True here means the list is filtered by the workstation's HandType setting. Any
            // other IsAllHandType value appends every hand type unfiltered.
            bool isAllType = GetShowHandTypeBySiteNum();//是否按工作站设置筛选手牌类型
            if (isAllType)
            {
                string machineWorkNo = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
                string paramKey = "HandType";//手牌类型参数
                string isShowType = GarviTro.BLL.FrontSettingManagement.FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey(paramKey, machineWorkNo);
                if (!string.IsNullOrEmpty(isShowType))
                {
                    // Entries follow the order given in the parameter, not the base list order. A
                    // pk with no match is skipped, and a repeated pk adds the same hand type
                    // twice. For example, "3,1,9" with types 1 and 3 gives pk 0, 3, 1.
                    List<int> pks = Utils.GetIntFormStringSplit(isShowType, ',');
                    if (pks != null)
                    {

                        foreach (var item in pks)
                        {
                            var finish = baseHandType.FirstOrDefault(e => e.pk == item);
                            if (finish != null)
                            {
                                handTypeInfoList.Add(finish);
                            }

                        }
                    }
                }
            }
            else
            {
                handTypeInfoList.AddRange(baseHandType);
            }
            return handTypeInfoList;
           
        }

        /// <summary>
        /// 通过工作站编码判断，是否显示所有的手牌类型
        /// </summary>
        /// <returns></returns>
        public static bool GetShowHandTypeBySiteNum()
        {
            bool value = false;
            string machineWorkNo = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
            string paramKey = "IsAllHandType";//手牌类型参数
            string isShowType = FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey(paramKey, machineWorkNo);
            // Only the exact string "1" returns true. Null, empty or any other value returns
            // false.
            if (isShowType=="1")
            {
                value = true;
            }
            return value;
        }

    }

}
