/*
 * Shows, for one hand type, a grid of its hands with each hand's computed box number. The
 * constructor taking a type number hooks Loaded, and on load initData refreshes three static lists
 * from HandManager. It then filters the hands to that type and builds one HandBoxInfo row per hand
 * through getBoxNo. getBoxNo reads the same static lists, so it relies on initData having filled
 * them first.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting.LockView
{
    /// <summary>
    /// HandLockView.xaml 的交互逻辑
    /// </summary>
    public partial class HandLockView : WindowBase
    {
        private string typeNo;

        /// <summary>
        /// Static, so all windows share these lists, and each load replaces them for every
        /// instance.
        /// </summary>
        private static List<hand_box_setting> handBoxSettings = new List<hand_box_setting>();
        private static List<base_hand_info> handInfos = new List<base_hand_info>();
        private static List<base_hand_type> handTypes = new List<base_hand_type>();


        public HandLockView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The parameterless constructor leaves typeNo null and attaches no Loaded handler, so the
        /// grid is never filled.
        /// </summary>
        public HandLockView(string typeNo) : this()
        {
            this.typeNo = typeNo;
            Loaded += HandLockView_Loaded;
        }

        private void HandLockView_Loaded(object sender, RoutedEventArgs e)
        {
            initData();
        }

        public void initData()
        {
            handBoxSettings = HandManager.Instance.GetHandBoxList();
            handInfos = HandManager.Instance.GetHandModelList();
            handTypes = HandManager.Instance.GetHandTypeModelList();

            string typeName = "";
            var type = handTypes.FirstOrDefault(e=>e.v_no == this.typeNo);
            if (type != null)
            {
                typeName = type.v_name;
            }

            List<HandBoxInfo> list = new List<HandBoxInfo>();
            // If no type matches typeNo, the predicate is false for every hand and the grid gets
            // an empty list.
            var infos = handInfos.Where(e => type != null && e.i_type_pk == type.pk);
            if (infos != null)
            {
                foreach (var item in infos)
                {
                    HandBoxInfo info = new HandBoxInfo();
                    info.HandNo = item.v_no;
                    info.HandTypeName = typeName;
                    info.HandBoxNo = getBoxNo(item.v_no);
                    list.Add(info);
                }

                DataGridHandType.ItemsSource = list;
            }
        }

        /// <summary>
        /// Returns an empty string when the hand, its type or a box setting for that type is not
        /// found.
        /// </summary>
        private static string getBoxNo(string e)
        {
            var hand = handInfos.FirstOrDefault(i => i.v_no == e);
            if(hand == null)
            {
                return "";
            }

            var type = handTypes.FirstOrDefault(a => a.pk == hand.i_type_pk);
            if(type == null)
            {
                return "";
            }

            // Only the first setting for the type number is used.
            var set = handBoxSettings.FirstOrDefault(i => i.v_hand_type_no == type.v_no);
            if(set == null)
            {
                return "";
            }

            int start = 0;
            // Box number is the hand's zero-based position within its type, ordered by i_sort_num,
            // plus the setting's start index; for example, the third hand with start index 1 gives
            // "3".
            var l = handInfos.Where(i => i.i_type_pk == type.pk).OrderBy(i => i.i_sort_num).ToList();

            if (l != null)
            {
                start = l.FindIndex(i=>i.v_no == e) + set.i_hand_box_start_index.Value;
            }

            return start.ToString();
        }
    }

    public class HandBoxInfo
    {
        public string HandNo { get; set; }
        public string HandTypeName { get; set; }
        public string HandBoxNo { get; set; }

    }
}
