namespace VeltaVia.Properties;

public partial class Resources {

    public static global::System.Drawing.Bitmap 保存 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(310120), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 信息群发 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431330), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 修改 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(58618), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static byte[] 候车厅广播声音 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431342), resourceCulture);
            return ((byte[])(obj));
        }
    }

    public static global::System.Drawing.Bitmap 停用 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431360), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 充值 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(239840), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 充积分 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431368), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 兑换礼品 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(263730), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 减积分 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(263992), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 删除 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431378), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 制卡 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(291826), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 刷新 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431386), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 区域设置 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431394), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 单位 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(381058), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 发卡 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(291834), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 发送短信 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431406), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 取款 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(291752), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static byte[] 叮咚门铃声 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431418), resourceCulture);
            return ((byte[])(obj));
        }
    }

    public static global::System.Drawing.Bitmap 启动 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431432), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 启用 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(98182), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 商品消费 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431440), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 复制 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431452), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 大类 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431460), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 审核 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431468), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 密码 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(310534), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 导出 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431476), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 小类 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431484), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 快速消费 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(129366), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 打印 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431492), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 批量新增 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431500), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 挂失 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(264760), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 指定时间 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431512), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 换班登录 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431524), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 收银分组 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431536), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 新增 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431548), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 日志清除 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431556), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 昨日 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431568), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 昨日单据 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431576), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 昨日流水 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431588), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 替换菜品 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431600), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 查看 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431612), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 查询 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431620), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 桌类设置 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431628), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 止付 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(264776), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 短信 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431640), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 确定 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(58610), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 礼品资料 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431648), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 离职 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431660), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 积分兑换 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(266754), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 积分转储值 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431668), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 类型 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(381050), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 行政部门 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431682), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 补卡 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(291768), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 补打账单 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431694), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 设置价格 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431706), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 详情 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431718), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 读卡 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431726), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 退出 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431734), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 退卡 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(291760), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 退现 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(291744), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 重置密码 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431742), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 默认头像 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431754), resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
}
