namespace VeltaVia.Properties;

public partial class Resources {

    public static global::System.Drawing.Bitmap 保存 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(310120), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 信息群发 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431330), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 修改 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(58618), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static byte[] 候车厅广播声音 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431342), vL0pPzDwAr7);
            return ((byte[])(obj));
        }
    }

    public static global::System.Drawing.Bitmap 停用 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431360), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 充值 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(239840), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 充积分 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431368), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 兑换礼品 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(263730), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 减积分 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(263992), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 删除 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431378), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 制卡 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(291826), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 刷新 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431386), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 区域设置 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431394), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 单位 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(381058), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 发卡 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(291834), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 发送短信 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431406), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 取款 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(291752), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static byte[] 叮咚门铃声 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431418), vL0pPzDwAr7);
            return ((byte[])(obj));
        }
    }

    public static global::System.Drawing.Bitmap 启动 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431432), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 启用 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(98182), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 商品消费 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431440), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 复制 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431452), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 大类 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431460), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 审核 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431468), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 密码 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(310534), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 导出 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431476), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 小类 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431484), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 快速消费 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(129366), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 打印 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431492), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 批量新增 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431500), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 挂失 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(264760), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 指定时间 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431512), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 换班登录 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431524), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 收银分组 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431536), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 新增 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431548), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 日志清除 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431556), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 昨日 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431568), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 昨日单据 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431576), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 昨日流水 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431588), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 替换菜品 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431600), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 查看 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431612), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 查询 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431620), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 桌类设置 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431628), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 止付 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(264776), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 短信 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431640), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 确定 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(58610), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 礼品资料 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431648), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 离职 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431660), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 积分兑换 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(266754), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 积分转储值 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431668), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 类型 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(381050), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 行政部门 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431682), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 补卡 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(291768), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 补打账单 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431694), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 设置价格 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431706), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 详情 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431718), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 读卡 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431726), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 退出 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431734), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 退卡 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(291760), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 退现 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(291744), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 重置密码 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431742), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }

    public static global::System.Drawing.Bitmap 默认头像 {
        get {
            object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431754), vL0pPzDwAr7);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
}
