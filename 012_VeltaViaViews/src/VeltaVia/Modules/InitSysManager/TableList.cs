/*
 * Reads the embedded TableList XML resource into a list of module groups, each holding the tables
 * listed under it with their names and descriptions. TableListManager does the parsing. TableList
 * and TableInfo are view models whose setters raise property-change notifications, so views bound
 * to them refresh on any change.
 */
using System.Windows;
using System.Collections.Generic;
using System.Xml;
using VeltaVia.Properties;
using ElmeVia.Modules.WebManager;

namespace VeltaVia.Modules.InitSysManager
{
    public class TableListManager
         {

        public static List<TableList> GetInitTableList()
        {
                List<TableList> tables = new List<TableList>();
               // Any failure while parsing is caught and makes the method return null instead of a
               // partial list, so callers must handle null. This includes a malformed resource or
               // a table node missing its Name or Des attribute.
               try
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.LoadXml(Resources.TableList);
                // Only Table elements directly under the root Group element are read. Each one
                // becomes one TableList, named by its Name attribute.
                XmlNodeList cSXXmlNodeList = xmlDocument.SelectNodes("/Group/Table");
                foreach (XmlNode xmlnode in cSXXmlNodeList)
                {
                    string module = xmlnode.Attributes["Name"].Value;
                    //内容上传时，不显示“编号管理”
                    if (WebServiceManager.Instance.isAllowUpload() && module == "编号管理")
                    {
                        continue;
                    }
                    TableList tableList = new TableList();
                    tableList.ModuleName = module;
                    // Each group starts with an empty table list, so a Table element with no child
                    // elements still gives a module with zero tables.
                    tableList.TabelList = new List<TableInfo>();
                    XmlNodeList tableNodeList = xmlnode.ChildNodes;

                    foreach (XmlNode tablenode in tableNodeList)
                    {
                        // XmlNode.Attributes is null for non-element children such as comments or
                        // text, so those are skipped. Every element child is treated as a table.
                        if(tablenode.Attributes==null)
                        {
                            continue;
                        }
                        string tableName = tablenode.Attributes["Name"].Value;
                        string tableDes = tablenode.Attributes["Des"].Value;
                        TableInfo tableInfo = new TableInfo();
                        tableInfo.TableDes = tableDes;
                        tableInfo.TableName = tableName;
                        tableList.TabelList.Add(tableInfo);
                    }
                    tables.Add(tableList);
                }
        }
            catch 
            {
                tables = null;
            }
            return tables;
        }
    }
    public class TableList : ViewModel.ViewModelBase
    {
        private string _moduleName;

        public string ModuleName
        {
            get { return _moduleName; }
            set
            {
                _moduleName = value;
                this.OnPropertyChanged("ModuleName");
            }
        }
        private List<TableInfo> _tablelist;

        public List<TableInfo> TabelList
        {
            get { return _tablelist; }
            set
            {
                _tablelist = value;
                this.OnPropertyChanged("TabelList");
            }
        }

        /// <summary>
        /// The loader never sets Checkeds or Selected, so both start as false until the view or
        /// other code changes them.
        /// </summary>
        private bool checkeds;

        public bool Checkeds
        {
            get { return checkeds; }
            set 
            {
                checkeds = value;
                this.OnPropertyChanged("Checkeds");
            }
        }    
    }
   
    public class TableInfo:ViewModel.ViewModelBase
    {
        private string _tableName;

        public string TableName
        {
            get { return _tableName; }
            set 
            {
                _tableName = value;
                this.OnPropertyChanged("TableName");
            }
        }

        private bool selected;

        public bool Selected
        {
            get { return selected; }
            set 
            {
                selected = value;
                this.OnPropertyChanged("Selected"); 
            }
        }
       
        private string tableDes;

        public string TableDes
        {
            get { return tableDes; }
            set
            {
                tableDes = value;
                this.OnPropertyChanged("TableDes");
            }
        }   
    }
}
