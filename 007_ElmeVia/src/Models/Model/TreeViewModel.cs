/*
 * Holds one node of a bindable tree. Each setter stores its value and then calls OnPropertyChanged
 * with the property's name, and ChildList nests more nodes of the same type, so a hierarchy of any
 * depth can be built. Nothing is computed or validated. Every field starts at its default, so
 * ChildList stays null until a collection is assigned.
 */
using System.Collections.ObjectModel;
using VallaNia.Models.Model;

namespace ElmeVia.Models.Model
{
    /****************** TreeViewModel ************/
    public class TreeViewModel : ViewModelBase
    {
        // 编号
        private string no;
        public string No { get { return no; } set { no = value; OnPropertyChanged("No"); } }
        // 主键
        private int pk;
        public int Pk { get { return pk; } set { pk = value; OnPropertyChanged("Pk"); } }
        // 名称
        private string _name;
        public string Name { get { return _name; } set { _name = value; OnPropertyChanged("Name"); } }
        //子节点列表对象
        private ObservableCollection<TreeViewModel> _childList;
        /// <summary>
        /// Replacing the whole collection raises ChildList. Adding or removing items relies on the
        /// ObservableCollection's own CollectionChanged event instead.
        /// </summary>
        public ObservableCollection<TreeViewModel> ChildList
        {
            get { return _childList; }
            set
            {
                _childList = value;
                OnPropertyChanged("ChildList");
            }
        }
        //树形的数据类型
        private object _treemode;
        /// <summary>
        /// Because the type is object, any payload fits, and readers must cast it back to the type
        /// they expect.
        /// </summary>
        public object TreeMode { get { return _treemode; } set { _treemode = value; OnPropertyChanged("TreeMode"); } }
        //绑定是否选中
        private bool _isselected;
        public bool IsSelected { get { return _isselected; } set { _isselected = value; OnPropertyChanged("IsSelected"); } }
        //绑定是否check
        private bool _ischecked;
        public bool IsChecked { get { return _ischecked; } set { _ischecked = value; OnPropertyChanged("IsChecked"); } }
        //绑定是否展开
        private bool _isexpanded;
        public bool IsExpanded { get { return _isexpanded; } set { _isexpanded = value; OnPropertyChanged("IsExpanded"); } }
        //绑定类型
        private int _type;
        public int ItemType { get { return _type; } set { _type = value; OnPropertyChanged("ItemType"); } }
    }

}
