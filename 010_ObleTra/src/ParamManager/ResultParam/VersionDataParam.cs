using System.Collections.Generic;

namespace ObleTra.ParamManager.ResultParam
{
    /// <summary>
    /// 版本参数类
    /// </summary>
    public class VersionDataParam
    {
        /// <summary>
        /// 前台模块
        /// </summary>
        public List<string> cashier;
        /// <summary>
        /// 经营单位
        /// </summary>
        public List<string> unit;
        /// <summary>
        /// 部门
        /// </summary>
        public List<string> department;
        /// <summary>
        /// 职务
        /// </summary>
        public List<string> duty;
        /// <summary>
        /// 区域
        /// </summary>
        public List<string> area;
        /// <summary>
        /// 服务项目类型
        /// </summary>
        public List<string> serviceType;
        /// <summary>
        /// 服务项目
        /// </summary>
        public List<string> serviceInfo;
        /// <summary>
        /// 酒水商品类型
        /// </summary>
        public List<string> goodsType;
        /// <summary>
        /// 酒水商品
        /// </summary>
        public List<string> goodsInfo;
        /// <summary>
        /// 房间类型
        /// </summary>
        public List<string> roomType;
        /// <summary>
        /// 房间
        /// </summary>
        public List<string> roomInfo;
        /// <summary>
        /// 房间规则
        /// </summary>
        public List<string> roomRule;
        /// <summary>
        /// 手牌分类
        /// </summary>
        public List<string> handType;
        /// <summary>
        /// 手牌
        /// </summary>
        public List<string> handInfo;
        /// <summary>
        /// 手牌规则
        /// </summary>
        public List<string> handRule;
        /// <summary>
        /// 系统参数选项
        /// </summary>
        public List<string> systemParam;
        /// <summary>
        /// 系统参数硬件
        /// </summary>
        public List<string> hardwareParam;
        /// <summary>
        /// 短信设置
        /// </summary>
        public string smsSetting;
        /// <summary>
        /// 会员参数设置
        /// </summary>
        public List<string> memberParams;
        /// <summary>
        /// 会员类型
        /// </summary>
        public List<string> memberType;
        /// <summary>
        /// 会员档案
        /// </summary>
        public List<string> memberProfile;
        /// <summary>
        /// 短信提醒
        /// </summary>
        public List<string> smsReminder;
        /// <summary>
        /// 密码组
        /// </summary>
        public List<string> mdz;
        /// <summary>
        /// 员工参数
        /// </summary>
        public List<string> empParams;
        /// <summary>
        /// 员工信息
        /// </summary>
        public List<string> empInfo;
        /// <summary>
        /// 其他工资
        /// </summary>
        public List<string> otherSalary;
        /// <summary>
        /// 服务提成
        /// </summary>
        public List<string> serviceCommission;
        /// <summary>
        /// 商品提成
        /// </summary>
        public List<string> goodsCommission;
        /// <summary>
        /// 绩效提成
        /// </summary>
        public List<string> achievementCommission;
        /// <summary>
        /// 会员卡充值提成
        /// </summary>
        public List<string> cardRechargeCommission;
        /// <summary>
        /// 支付方式
        /// </summary>
        public List<string> payZenraren;
        /// <summary>
        /// 第三方支付方式
        /// </summary>
        public List<string> payOther;
        /// <summary>
        /// 计时规则
        /// </summary>
        public List<string> timeRule;
        /// <summary>
        /// 套餐组合
        /// </summary>
        public List<string> packageCombination;
        /// <summary>
        /// 套餐时间
        /// </summary>
        public List<string> packageTime;
        /// <summary>
        /// 优惠方案
        /// </summary>
        public List<string> discountScheme;
        /// <summary>
        /// 优惠限制
        /// </summary>
        public List<string> couponAstrict;
        /// <summary>
        /// 营业部门
        /// </summary>
        public List<string> operDepatment;
        /// <summary>
        /// 营业员
        /// </summary>
        public List<string> operInfo;
        /// <summary>
        /// 折扣券与会员折扣关系
        /// </summary>
        public List<string> couponRelation;
        /// <summary>
        /// 串口设置
        /// </summary>
        public List<DataVerParamSite> serialPort;

        /// <summary>
        /// Every list starts empty rather than null, so callers can add to or iterate any module
        /// without a null check. An empty list means no keys for that module.
        /// </summary>
        public VersionDataParam()
        {
            cashier = new List<string>();
            unit = new List<string>();
            department = new List<string>();
            duty = new List<string>();
            area = new List<string>();
            serviceType = new List<string>();
            serviceInfo = new List<string>();
            goodsType = new List<string>();
            goodsInfo = new List<string>();
            roomType = new List<string>();
            roomInfo = new List<string>();
            roomRule = new List<string>();
            handType = new List<string>();
            handInfo = new List<string>();
            handRule = new List<string>();
            systemParam = new List<string>();
            hardwareParam = new List<string>();
            // smsSetting is a single string rather than a list like the other modules. Its default
            // is "".
            smsSetting = "";
            memberParams = new List<string>();
            memberType = new List<string>();
            memberProfile = new List<string>();
            smsReminder = new List<string>();
            mdz = new List<string>();
            empParams = new List<string>();
            empInfo = new List<string>();
            otherSalary = new List<string>();
            serviceCommission = new List<string>();
            goodsCommission = new List<string>();
            achievementCommission = new List<string>();
            cardRechargeCommission = new List<string>();
            payZenraren = new List<string>();
            payOther = new List<string>();
            timeRule = new List<string>();
            packageCombination = new List<string>();
            packageTime = new List<string>();
            discountScheme = new List<string>();
            couponAstrict = new List<string>();
            operDepatment = new List<string>();
            operInfo = new List<string>();
            couponRelation = new List<string>();
            // Unlike the other modules, serial port entries keep a site next to each key, so the
            // same key can appear once per site.
            serialPort = new List<DataVerParamSite>();
        }
    }

    /// <summary>
    /// 版本的key和站点
    /// </summary>
    public class DataVerParamSite
    {
        /// <summary>
        /// 参数名
        /// </summary>
        public string paramKey;
        /// <summary>
        /// 站点
        /// </summary>
        public string site;

        /// <summary>
        /// Both values start empty. An entry with an empty site does not name a particular site.
        /// </summary>
        public DataVerParamSite()
        {
            paramKey = "";
            site = "";
        }
    }
}
