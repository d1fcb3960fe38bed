/*
 * Turns a hand status and hand type into a WPF brush for drawing a hand's body. AllHandTypeColours
 * is a shared static list that must be filled before any lookup. getTableBackColorByTableStatus
 * first looks in that list for a colour set for the type and status. If none is found it falls
 * back to a fixed hex colour, or to a resource string for the free state, and then converts the
 * chosen text into a Brush.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;


namespace VeltaVia.Modules.ResourceManager
{
    /// <summary>
    /// 台位定义
    /// </summary>
    public class HandDefine
    {
        /// <summary>
        /// 所有的房台类型与颜色
        /// </summary>
        public static List<base_hand_type_colour> AllHandTypeColours = new List<base_hand_type_colour>();
        /// <summary>
        /// 根据房台状态返回台体颜色
        /// </summary>
        public static Brush getTableBackColorByTableStatus(HandStatus eTableStatus, int handType)
        {
			// This is the default for any status the switch does not list; the locked status also
			// gets a fixed colour and never reads AllHandTypeColours.
			string handbackcolor = "#FF3B3B48";
			switch (eTableStatus)
			{   //关门状态
				case HandStatus.HandStatusSuoDing:
                    handbackcolor = "#FFFB2D3A";
                    break;
                //空闲状态
                case HandStatus.HandStatusKongXian:
                    // The first entry matching both the hand type key and this status wins, and a
                    // match whose v_colour is empty counts as no match; the other configurable
                    // cases repeat this pattern.
                    var des = AllHandTypeColours.FirstOrDefault(e => e.i_hand_type_pk == handType && e.i_status == (int)HandStatus.HandStatusKongXian);
                    if (des != null && !string.IsNullOrEmpty(des.v_colour))
                    {
                        handbackcolor = des.v_colour;
                    }
                    else
                    {
                        // Only the free state falls back to a language resource rather than a
                        // literal, so its colour comes from whatever dictionary is merged into the
                        // application; a missing key yields an empty string.
                        handbackcolor = LanauageManager.GetStringByKey("s_bjxz");
                    }
                    break;
                //低消未结状态
                case HandStatus.LOWFEENOSETTLE:
                    var lowhandColor = AllHandTypeColours.FirstOrDefault(e => e.i_hand_type_pk == handType && e.i_status == (int)HandStatus.LOWFEENOSETTLE);
                    if (lowhandColor != null && !string.IsNullOrEmpty(lowhandColor.v_colour))
                    {
                        handbackcolor = lowhandColor.v_colour;
                    }
                    else
                    {
                        handbackcolor = "#FFF9AD41";
                    }
                    break;
                //客满状态
                case HandStatus.HandStatusShiYong:
                    var manhandColor = AllHandTypeColours.FirstOrDefault(e => e.i_hand_type_pk == handType && e.i_status == (int)HandStatus.HandStatusShiYong);
                    if (manhandColor != null && !string.IsNullOrEmpty(manhandColor.v_colour))
                    {
                        handbackcolor = manhandColor.v_colour;
                    }
                    else
                    {
                        handbackcolor = "#FFFA4C17";
                    }
                    break;
                //预订状态
                case HandStatus.ORDERING:
                    var orderhandColor = AllHandTypeColours.FirstOrDefault(e => e.i_hand_type_pk == handType && e.i_status == (int)HandStatus.ORDERING);
                    if (orderhandColor != null && !string.IsNullOrEmpty(orderhandColor.v_colour))
                    {
                        handbackcolor = orderhandColor.v_colour;
                    }
                    else
                    {
                        handbackcolor = "#FF208EC8";
                    }
                    break;
			}
			BrushConverter brushConverter = new BrushConverter();
			// The colour text must be in a form BrushConverter parses, such as #AARRGGBB; a
			// configured v_colour it cannot parse makes this conversion throw.
			Brush backBrush = (Brush)brushConverter.ConvertFromInvariantString(handbackcolor);
			return backBrush;
        }
    }
}
