/*
 * Holds one activity item that may be a goods record or a service record, with Type, Pk and Name
 * kept alongside as separate fields. Every setter raises a change notification through
 * ViewModelBase's OnPropertyChanged, using the property name as a literal string.
 */
using System;
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.MarketingProgram.ReductionPlan
{
    /// <summary>
    /// 活动商品或服务实体类
    /// </summary>
    public class ServerAndGoodsClass : ViewModelBase
    {
        private base_goods_info _goodInfoModel;
        /// <summary>
        /// 商品实体类
        /// </summary>
        public base_goods_info GoodInfoModel
        {
            get
            {
                return _goodInfoModel;
            }
            set
            {
                _goodInfoModel = value;
                this.OnPropertyChanged("GoodInfoModel");
            }
        }

        private base_server_item_info _serverInfoModel;
        /// <summary>
        /// 服务实体类
        /// </summary>
        public base_server_item_info ServerInfoModel
        {
            get
            {
                return _serverInfoModel;
            }
            set
            {
                _serverInfoModel = value;
                this.OnPropertyChanged("ServerInfoModel");
            }
        }

        /// <summary>
        /// Nothing in this class ties Type to whichever of GoodInfoModel or ServerInfoModel is set.
        /// Code that builds an instance must keep the two consistent.
        /// </summary>
        private int type;
        /// <summary>
        /// 0商品  1服务
        /// </summary>
        public int Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
                this.OnPropertyChanged("Type");
            }
        }

        /// <summary>
        /// This is set independently of either record, so it does not follow changes to
        /// GoodInfoModel or ServerInfoModel.
        /// </summary>
        private int pk;
        /// <summary>
        /// 主键
        /// </summary>
        public int Pk
        {
            get
            {
                return pk;
            }
            set
            {
                pk = value;
                this.OnPropertyChanged("Pk");
            }
        }

        /// <summary>
        /// Like Pk, this is not derived from either record, so the caller must supply the matching
        /// name.
        /// </summary>
        private string name;
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                this.OnPropertyChanged("Name");
            }
        }
    }
}
