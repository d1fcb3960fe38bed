/*
 * Turns an integer type code into a display label by a fixed lookup. `getWebTypeName` switches on
 * the code and assigns one literal string per known value from 1 to 168. Every other value,
 * including zero, negatives, codes above 168 and the unlisted codes 120, 121, 136 and 151, falls
 * to the default branch and yields an empty string. The method reads no fields and has no side
 * effects, so calls may come in any order and from any caller. Several codes share the same label,
 * so a label cannot be mapped back to a single code.
 */
namespace ElmeVia.Modules.WebManager
{
    public partial class WebServiceManager
    {
        /// <summary>
        /// Each call gets its answer from exactly one branch. The switch assigns the matching
        /// literal to the local and leaves through the single return at the end. The result is
        /// never null: unknown codes give an empty string. For example, 3 returns its own label,
        /// while 120 has no case and returns an empty string. Callers that need to tell "unknown"
        /// from "known" must test for the empty result, because no exception is thrown.
        /// </summary>
        public string getWebTypeName(int type)
        {
            // Every branch assigns this local, including the default, so it is always definitely
            // assigned before the return below.
            string str;
            switch (type)
            {
                // The lowest listed code is 1, so 0 or any negative value goes to the default
                // branch.
                case 1:
                    str = "康复中心任务代办申请";
                    break;
                case 2:
                    str = "锻炼器械预约申请";
                    break;
                case 3:
                    str = "一人一策计划管理";
                    break;
                case 4:
                    str = "护工工作计划";
                    break;
                case 5:
                    str = "康乐活动管理";
                    break;
                case 6:
                    str = "交班提醒";
                    break;
                case 7:
                    str = "一人一案报告";
                    break;
                case 8:
                    str = "其他";
                    break;
                case 9:
                    str = "康复中心事项通知";
                    break;
                case 10:
                    str = "服装";
                    break;
                case 11:
                    str = "护理月计划日工作缺项提醒";
                    break;
                case 12:
                    str = "失禁更换提醒";
                    break;
                case 13:
                    str = "重点症状观察";
                    break;
                case 14:
                    str = "护理垫更换提醒";
                    break;
                // Codes 15 and 16 are stacked on one body, so both give the same label.
                case 15:
                case 16:
                    str = "受伤护理";
                    break;
                case 17:
                    str = "独立如厕";
                    break;
                case 18:
                    str = "升降床状态";
                    break;
                case 19:
                    str = "清洁护理";
                    break;
                case 20:
                    str = "压疮护理";
                    break;
                case 21:
                    str = "手放置";
                    break;
                case 22:
                    str = "更换衣物";
                    break;
                case 23:
                    str = "重点症状";
                    break;
                case 24:
                    str = "腿放置";
                    break;
                case 25:
                    str = "如厕习惯培养";
                    break;
                case 26:
                    str = "管路护理";
                    break;
                case 27:
                    str = "笔录";
                    break;
                case 28:
                    str = "工作日志";
                    break;
                case 29:
                    str = "备注条目";
                    break;
                case 30:
                    str = "护理月计划月工作缺项提醒";
                    break;
                case 31:
                    str = "护理月计划月工作（每日）缺项提醒";
                    break;
                case 32:
                    str = "护理座椅";
                    break;
                case 33:
                    str = "认知功能训练";
                    break;
                case 34:
                    str = "冰敷";
                    break;
                case 35:
                    str = "饮食";
                    break;
                case 36:
                    str = "文件夹";
                    break;
                case 37:
                    str = "保健按摩";
                    // Code 37 has a label distinct from code 40, even though both are massage
                    // entries. Each code keeps its own text here.
                    break;
                case 38:
                    str = "ROM";
                    break;
                case 39:
                    str = "紧急通知";
                    break;
                case 40:
                    str = "推拿按摩";
                    break;
                case 41:
                    str = "日常护理";
                    break;
                case 42:
                    str = "物品领取";
                    break;
                case 43:
                    str = "护理危险感知情况";
                    break;
                case 44:
                    str = "住院重点症状";
                    break;
                case 45:
                    str = "健康管理课程宣教";
                    break;
                case 46:
                    str = "开创者";
                    break;
                case 47:
                    str = "疫苗接种";
                    break;
                case 48:
                    str = "喂药";
                    break;
                case 49:
                    str = "导尿管会陰护理";
                    break;
                case 50:
                    str = "督促家属解除管制";
                    break;
                case 51:
                    str = "预约";
                    break;
                case 52:
                    str = "代办申请";
                    break;
                case 53:
                    str = "收文管理";
                    break;
                case 54:
                    str = "日生活工作缺项提醒";
                    break;
                case 55:
                    str = "护理日工作缺项提醒";
                    break;
                case 56:
                    str = "康复工作缺项提醒";
                    break;
                case 57:
                    str = "护理月计划";
                    break;
                case 58:
                    str = "SOS";
                    break;
                case 59:
                    str = "带组管理";
                    break;
                case 60:
                    str = "临床测量";
                    break;
                case 61:
                    str = "督促定时活动";
                    break;
                case 62:
                    str = "康复护理";
                    break;
                case 63:
                    str = "护理计划";
                    break;
                case 64:
                    str = "短消息";
                    break;
                case 65:
                    str = "电话";
                    break;
                case 66:
                    str = "請假申請";
                    break;
                case 67:
                    str = "护理计划（日）";
                    break;
                case 68:
                    str = "护理等级评估";
                    break;
                case 69:
                    str = "病情观察";
                    break;
                case 70:
                    str = "日常生活";
                    break;
                case 71:
                    str = "应答";
                    break;
                case 72:
                    str = "警戒线观察";
                    break;
                case 73:
                    str = "观察记录";
                    break;
                case 74:
                    str = "护理记录";
                    break;
                case 75:
                    str = "赞";
                    break;
                case 76:
                    str = "护理重点观察";
                    break;
                case 77:
                    str = "案例(一人一案)";
                    break;
                case 78:
                    str = "护理记录单（伤）缺项提醒";
                    break;
                case 79:
                    str = "临床检验";
                    break;
                case 80:
                    str = "护理指導";
                    break;
                case 81:
                    str = "时间节点";
                    break;
                case 82:
                    str = "缺项提醒";
                    break;
                case 83:
                    str = "穿退弾性襪";
                    break;
                case 84:
                    str = "膝関節";
                    break;
                case 85:
                    str = "审批";
                    break;
                case 86:
                    str = "新建员工";
                    break;
                case 87:
                    str = "处置申请";
                    break;
                case 88:
                    str = "门禁控制";
                    break;
                case 89:
                    str = "门禁权限";
                    break;
                case 90:
                    str = "光波治療";
                    break;
                case 91:
                    str = "安抚";
                    break;
                case 92:
                    str = "面询记录";
                    break;
                case 93:
                    str = "環境整理";
                    break;
                case 94:
                    str = "來電提醒";
                    break;
                case 95:
                    str = "SOS響應";
                    break;
                // Codes 95 and 97 return identical text. Code 96 and code 98 differ only in the
                // written form of one character, so they compare as different strings.
                case 96:
                    str = "物品会話";
                    break;
                case 97:
                    str = "SOS響應";
                    break;
                case 98:
                    str = "物品會話";
                    break;
                case 99:
                    str = "人体情报";
                    break;
                case 100:
                    str = "保青直美時間記録";
                    break;
                case 101:
                    str = "清潔";
                    break;
                case 102:
                    str = "移動";
                    break;
                case 103:
                    str = "保青直美";
                    break;
                case 104:
                    str = "催促(約査)";
                    break;
                // Codes 105 and 106 return the same phrase in two character forms. A string
                // comparison treats them as different labels.
                case 105:
                    str = "物件終点";
                    break;
                case 106:
                    str = "物件終點";
                    break;
                // Codes 107 and 108 return byte-for-byte identical text. The same is true for the
                // pairs 111/112 and 113/114 further down.
                case 107:
                    str = "準備（食物）";
                    break;
                case 108:
                    str = "準備（食物）";
                    break;
                // Codes 109 and 110 differ only in the character form of their first character.
                case 109:
                    str = "應答物件";
                    break;
                case 110:
                    str = "应答物件";
                    break;
                case 111:
                    str = "基本介助";
                    break;
                case 112:
                    str = "基本介助";
                    break;
                case 113:
                    str = "清潔（排泄後）";
                    break;
                case 114:
                    str = "清潔（排泄後）";
                    break;
                case 115:
                    // Codes 115 and 116 return similar but unequal strings, so grouping by label
                    // keeps them apart.
                    str = "床上體位交換(30分本体圧迫除去)";
                    break;
                case 116:
                    str = "床上體位交換(30分本體圧拆除)";
                    break;
                case 117:
                    str = "禁寝中刺激";
                    break;
                case 118:
                    str = "输液";
                    break;
                case 119:
                    // Code 119 returns the same text as code 79.
                    str = "临床检验";
                    break;
                // No cases exist for 120 or 121, so those codes return an empty string through the
                // default branch.
                case 122:
                    str = "床上體位交換";
                    break;
                case 123:
                    str = "排泄前悄悄话";
                    break;
                case 124:
                    str = "气管护理";
                    break;
                // This label is also returned by codes 132 and 161, so a lookup by label would
                // have three candidate codes.
                case 125:
                    str = "询问";
                    break;
                case 126:
                    str = "誤嚥防止";
                    break;
                case 127:
                    str = "見守り";
                    break;
                case 128:
                    str = "膀胱ケア";
                    break;
                case 129:
                    str = "二次感染";
                    break;
                case 130:
                    // Code 130 returns the same text as code 96. Codes 143 and 164 use a different
                    // character form of the same phrase.
                    str = "物品会話";
                    break;
                case 131:
                    str = "計測";
                    break;
                case 132:
                    str = "询问";
                    break;
                case 133:
                    str = "皮膚ケア";
                    break;
                case 134:
                    str = "導尿";
                    break;
                case 135:
                    str = "梳头";
                    break;
                // Code 136 has no case and falls to the default branch, which yields an empty
                // string.
                case 137:
                    str = "口臭";
                    break;
                case 138:
                    str = "洗口";
                    break;
                case 139:
                    str = "拭";
                    break;
                case 140:
                    str = "剃毛";
                    break;
                case 141:
                    str = "交换周边";
                    break;
                case 142:
                    str = "看守";
                    break;
                case 143:
                    str = "物品会话";
                    break;
                case 144:
                    // Code 144 returns the same text as code 74.
                    str = "护理记录";
                    break;
                // Codes 145 and 147 both return this label.
                case 145:
                    str = "护理计划（月）";
                    break;
                case 146:
                    str = "询问国语";
                    break;
                case 147:
                    str = "护理计划（月）";
                    break;
                case 148:
                    str = "护理计划（周）";
                    break;
                // Code 149 returns the same text as code 142.
                case 149:
                    str = "看守";
                    break;
                case 150:
                    // This label differs in character form from code 122, so the two codes do not
                    // compare equal as strings.
                    str = "床上体位交换";
                    break;
                // Code 151 has no case, so it returns an empty string.
                case 152:
                    str = "护理计划（每日）";
                    break;
                case 153:
                    str = "询";
                    break;
                case 154:
                    str = "饮食关怀";
                    break;
                case 155:
                    str = "介助注意";
                    break;
                case 156:
                    str = "良情交流";
                    break;
                case 157:
                    str = "老年痴呆症状观察（记录）";
                    break;
                case 158:
                    str = "救急";
                    break;
                case 159:
                    str = "老年痴呆症状观察";
                    break;
                case 160:
                    str = "未选择类型";
                    break;
                case 161:
                    str = "询问";
                    break;
                case 162:
                    str = "体位交换";
                    break;
                case 163:
                    str = "修改";
                    break;
                case 164:
                    str = "物品会话";
                    break;
                case 165:
                    str = "物理性看护";
                    break;
                // Code 166 returns the same text as code 158.
                case 166:
                    str = "救急";
                    break;
                // Code 167 returns the same text as code 162.
                case 167:
                    str = "体位交换";
                    break;
                // 168 is the highest listed code. Its label contains its own digits rather than a
                // descriptive phrase.
                case 168:
                    str = "类型168";
                    break;
                // The default branch catches every unlisted value. Those are anything below 1,
                // anything above 168, and the gaps 120, 121, 136 and 151. The empty result is
                // returned without any error signal.
                default:
                    str = "";
                    break;
            }
            // This is the single exit point for all branches. Whatever text the matched case or
            // the default stored is returned unchanged.
            return str;
        }
    }
}
