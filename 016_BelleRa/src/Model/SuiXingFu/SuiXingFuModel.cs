/*
 * Defines plain data shapes for a signed request and response exchange, with no behavior of their
 * own. ApiRequestBean and ApiResponseBean are outer envelopes that carry ids, a sign type and a
 * signature around a payload. They type that payload as object, so any payload can be placed in
 * them. DataMessage and DataMessageNew are the same envelope with the payload fixed to reqData.
 * reqData holds the merchant fields and an optional list of rate entries.
 */
using System;
using System.Collections.Generic;
using String = System.String;
using Int32 = System.Int32;
using DateTime = System.DateTime;
namespace BelleRa.Model.SuiXingFu
{
    /// <summary>
    /// 请求
    /// </summary>
    public class ApiRequestBean
    {
        public string orgId { get; set; }
        /// <summary>
        /// Typed as object, so the compiler does not check which payload class is put here. Readers
        /// of the envelope must cast or convert it themselves.
        /// </summary>
        public object reqData { get; set; }
        public string reqId { get; set; }
        public string signType { get; set; }
        /// <summary>
        /// Held as a string here, while DataMessage holds timestamp as Int64. Moving values between
        /// the two envelopes therefore needs an explicit conversion.
        /// </summary>
        public string timestamp { get; set; }
        public string version { get; set; }
        /// <summary>
        /// The signature sits beside the other envelope fields. Nothing in this class computes or
        /// checks it.
        /// </summary>
        public string sign { get; set; }
    }
    /// <summary>
    ///返回
    /// </summary>
    public class ApiResponseBean
    {
        /// <summary>
        /// These are public fields, unlike the auto-properties on ApiRequestBean. Code that walks
        /// only properties through reflection will not see them.
        /// </summary>
        public string code;
        public string msg;
        public string orgId;
        public string reqId;
        /// <summary>
        /// Typed as object, like reqData on the request. The respData class further down has no
        /// members, so an instance of it carries no values.
        /// </summary>
        public object respData;
        public string signType;
        public string sign;
    }

    /// <summary>
    /// 解密前 实体防止使用
    /// </summary>
    public class DataMessage
    {
        /// <summary>
        /// The properties below only read and write these backing fields, with no validation in
        /// either direction.
        /// </summary>
        private String orgIdField;

        /// <summary>
        /// Unlike ApiRequestBean.reqData, the payload is strongly typed to the reqData class.
        /// </summary>
        private reqData reqDataField;

        private String reqIdField;

        private String signTypeField;

        /// <summary>
        /// Stored as Int64, so an envelope whose timestamp was never set reads back as 0 rather
        /// than null.
        /// </summary>
        private Int64 timestampField;

        private String versionField;

        public String orgId
        {
            get
            {
                return this.orgIdField;
            }
            set
            {
                this.orgIdField = value;
            }
        }

        public reqData reqData
        {
            get
            {
                return this.reqDataField;
            }
            set
            {
                this.reqDataField = value;
            }
        }

        public String reqId
        {
            get
            {
                return this.reqIdField;
            }
            set
            {
                this.reqIdField = value;
            }
        }

        public String signType
        {
            get
            {
                return this.signTypeField;
            }
            set
            {
                this.signTypeField = value;
            }
        }

        public Int64 timestamp
        {
            get
            {
                return this.timestampField;
            }
            set
            {
                this.timestampField = value;
            }
        }

        public String version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }
    }

    /// <summary>
    /// 解密前 实体
    /// </summary>
    public class DataMessageNew : DataMessage
    {
        /// <summary>
        /// This is the only member DataMessageNew adds. DataMessage is the envelope without a
        /// signature, and this subclass is the envelope with one.
        /// </summary>
        public String sign { get; set; }
    }

    /// <summary>
    /// 解密后对应 实体类
    /// </summary>
    public class reqData
    {
        /// <summary>
        /// 商户点经营类型
        /// </summary>
        public String operationalType { get; set; }

        /// <summary>
        /// Every field of reqData is a nullable string that defaults to null. No property enforces
        /// a format or a required value.
        /// </summary>
        public String identityNo { get; set; }

        public String licenseMatch { get; set; }

        public String openingAccountLicensePic { get; set; }

        public String haveLicenseNo { get; set; }

        public String legalPersonidOppositePic
        {
            get;
            set;
        }

        public String regDistCd
        {
            get;
            set;
        }

        public String identityName
        {
            get;
            set;
        }

        public String regCityCd
        {
            get;
            set;
        }

        public String licensePic
        {
            get;
            set;
        }

        public String regProvCd
        {
            get;
            set;
        }

        public String storePic
        {
            get;
            set;
        }

        public String identityTyp
        {
            get;
            set;
        }

        public String mblNo
        {
            get;
            set;
        }

        public String actTyp
        {
            get;
            set;
        }

        public String lbnkNo
        {
            get;
            set;
        }

        public String csTelNo
        {
            get;
            set;
        }

        public String stmManIdNo
        {
            get;
            set;
        }

        public String cprRegAddr
        {
            get;
            set;
        }

        public String insideScenePic
        {
            get;
            set;
        }

        public String cprRegNmCn
        {
            get;
            set;
        }

        public String mccCd
        {
            get;
            set;
        }

        /// <summary>
        /// The existing comment on qrcodeList says it is one of two alternative groups of fields.
        /// Nothing in this class enforces that choice, so both groups or neither may be set.
        /// </summary>
        public String mecTypeFlag
        {
            get;
            set;
        }
        /// <summary>
        /// 费率（这两组字段二选一填）
        /// </summary>
        public List<qrcodeList> qrcodeList { get; set; }

        public String legalPersonidPositivePic
        {
            get;
            set;
        }

        public String actNm
        {
            get;
            set;
        }

        public String mecDisNm
        {
            get;
            set;
        }

        public String actNo
        {
            get;
            set;
        }

        public String registCode
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 费率（这两组字段二选一填）
    /// </summary>
    public class qrcodeList
    {
        /// <summary>
        /// 1、借记卡费率 企业-5601，个体-5602，2、贷记费率、企业-5602，个体-5603，3、提现费率 12345，微信：101，支付宝：100
        /// </summary>
        public string rateType { get; set; }
        /// <summary>
        /// 费率
        /// </summary>
        public string rate { get; set; }
    }

    /// <summary>
    /// This class has no members and holds no response data.
    /// </summary>
    public class respData
    {
    }
}
