/*
 * Holds the description of one merged header cell and two static helper classes used by the data
 * grid code: JSON conversion that hands back a fallback value on failure, and searches over the
 * WPF visual tree. HeaderTemplate values are plain data, and DataGridTitleSpan reads their
 * HeaderName, ColmunIndex and ColmunSpan to lay out its extra header row. The visual tree helpers
 * either walk downward, depth first through VisualTreeHelper.GetChild, or walk upward through
 * VisualTreeHelper.GetParent. They match by type alone or by type plus the element's Name. None of
 * the helpers keep state, so they can be called in any order.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace VeltaVia.Models.DataGrids
{
    /// <summary>
    /// 表格列合并表头模型
    /// </summary>
    public class HeaderTemplate
    {
        /// <summary>
        /// 表头名称
        /// </summary>
        public string HeaderName { get; set; }

        /// <summary>
        /// 合并表头列的起始位置
        /// </summary>
        public int ColmunIndex { get; set; }

        /// <summary>
        /// 合并表头列的跨列数
        /// </summary>
        public int ColmunSpan { get; set; }

        /// <summary>
        /// 合并表头列宽
        /// </summary>
        public int ColmunWidth { get; set; }
        /// <summary>
        /// 合并表头列类型，"px"表示像素值 "*"表示比例值
        /// </summary>
        public string ColmunUnitType { get; set; }

        /// <summary>
        /// 模型对应属性名
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// 属性数据格式
        /// </summary>
        public string PropertyFormat { get; set; }
    }
    /// <summary>
    /// Wraps Json.NET so that callers get a fallback value instead of an exception: an empty string
    /// when serialization fails and default(T) when deserialization fails. A null result can
    /// therefore mean either bad input or a JSON null.
    /// </summary>
    public class JsonHelper
    {
        /// <summary>
        /// 对象序列化
        /// </summary>
        /// <param name="o">要序列化的对象</param>
        /// <returns></returns>
        public static string SerializeObject(object o)
        {
            try
            {
                string result = JsonConvert.SerializeObject(o);
                return result;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 将DataTable转成Json
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public static string DataTableToJson(DataTable table)
        {
            // The table must not be null. With zero rows nothing is appended, so the result is an
            // empty string rather than "[]".
            StringBuilder jsonBuilder = new StringBuilder();

            if (table.Rows.Count > 0)
            {
                jsonBuilder.Append("[");
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    jsonBuilder.Append("{");

                    for (int j = 0; j < table.Columns.Count; j++)
                    {
                        // Only the last column leaves out the trailing comma. The else-if
                        // condition always holds when it is reached, because j never goes past
                        // Count - 1.
                        if (j < table.Columns.Count - 1)
                        {
                            // Every value is written as a quoted string from ToString(), so
                            // numbers become strings and DBNull becomes an empty string. Example:
                            // a row with Id=5 and Name=A gives {"Id":"5","Name":"A"}.
                            jsonBuilder.Append("\"" + table.Columns[j].ColumnName.ToString() + "\":" + "\"" + table.Rows[i][j].ToString() + "\",");
                        }
                        else if (j == table.Columns.Count - 1)
                        {
                            jsonBuilder.Append("\"" + table.Columns[j].ColumnName.ToString() + "\":" + "\"" + table.Rows[i][j].ToString() + "\"");
                        }
                    }

                    // In the same way, only the last row's object closes without a comma, which
                    // keeps the array well formed.
                    if (i == table.Rows.Count - 1)
                    {
                        jsonBuilder.Append("}");
                    }
                    else
                    {
                        jsonBuilder.Append("},");
                    }
                }
                jsonBuilder.Append("]");
            }
            return jsonBuilder.ToString();
        }

        /// <summary>
        /// 反序列化指定字符串为指定类型
        /// </summary>
        /// <typeparam name="T">指定反序列化类型</typeparam>
        /// <param name="str">要反序列化的Json字符串</param>
        /// <returns></returns>
        public static T DeserializeObject<T>(string str)
        {
            try
            {
                T result = JsonConvert.DeserializeObject<T>(str);
                return result;
            }
            catch
            {
                return default(T);
            }
        }
    }

    /// <summary>
    /// The list-returning searches catch exceptions, show the message in a MessageBox and return
    /// null. The name-based searches let exceptions propagate to the caller.
    /// </summary>
    public class WPFVisualTreeHelper
    {
        /// <summary>
        /// 找到指定类型的子元素
        /// </summary>
        /// <typeparam name="T">子元素类</typeparam>
        /// <param name="obj">要查找的根节点</param>
        /// <returns></returns>
        public static List<T> FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            try
            {
                List<T> childs = new List<T>();
                // Depth first: a child that is a T is added, and its own subtree is not searched,
                // so T elements nested under a match are not returned. A child that does not match
                // is searched recursively.
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                    if (child != null && child is T)
                    {
                        childs.Add((T)child);
                    }
                    else
                    {
                        List<T> childOfChildren = FindVisualChild<T>(child);
                        // The null check covers a recursive call that failed and has already shown
                        // its message box.
                        if (childOfChildren != null)
                        {
                            childs.AddRange(childOfChildren);
                        }
                    }
                }
                return childs;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 查询指定类型的父级控件
        /// </summary>
        /// <typeparam name="T">父级元素类型</typeparam>
        /// <param name="obj">子元素</param>
        /// <returns></returns>
        public static List<T> FindVisualParent<T>(DependencyObject obj) where T : DependencyObject
        {
            try
            {
                List<T> childs = new List<T>();
                // Only an unbroken chain of T ancestors is collected, nearest first, and the walk
                // stops at the first parent that is not a T. Example: if obj sits in Grid1, Grid1
                // in Grid2, Grid2 in a Border and the Border in Grid3, the result is Grid1 and
                // Grid2 only.
                DependencyObject child = VisualTreeHelper.GetParent(obj);
                if (child != null && child is T)
                {
                    childs.Add((T)child);
                    List<T> childOfChildren = FindVisualParent<T>(child);
                    if (childOfChildren != null)
                    {
                        childs.AddRange(childOfChildren);
                    }
                }
                return childs;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return null;
            }
        }
        /// <summary>
        /// 递归查找父级节点
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T GetParentByName<T>(DependencyObject obj, string elementName) where T : FrameworkElement
        {
            // The walk starts at the parent, so obj itself is never returned. An empty or null
            // elementName matches the nearest ancestor of type T; otherwise both the type and the
            // Name must match. The method returns null once it has passed the root.
            DependencyObject parent = VisualTreeHelper.GetParent(obj);
            while (parent != null)
            {
                //当前控件  
                if (parent is T && (((T)parent).Name == elementName || string.IsNullOrEmpty(elementName)))
                {
                    return (T)parent;
                }
                else
                {
                    parent = VisualTreeHelper.GetParent(parent);
                }
            }
            return null;


        }
        /// <summary>
        /// 通过名称找到子节点
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="elementName"></param>
        /// <returns></returns>
        public static T GetChildByName<T>(DependencyObject obj, string elementName) where T : FrameworkElement
        {
            DependencyObject child = null;
            // Pre-order depth-first search that returns the first hit in child order. Each child's
            // whole subtree is searched before its later siblings, and an empty elementName
            // matches the first T found.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);
                // 如果名称是正确的 也如果类型是正确的，就返回控件  
                if (child is T && ((T)child).Name == elementName || (string.IsNullOrEmpty(elementName) && child is T))
                {
                    return (T)child;
                }
                else
                {
                    var childItem = GetChildByName<T>(child, elementName);
                    if (childItem != null)
                    {
                        return childItem;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 查找iteme用于获取DataGrid的行 TableView的行居中的最外层引用的项
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="elementName"></param>
        /// <returns></returns>
        public static List<T> GetChildsByName<T>(DependencyObject obj, string elementName) where T : FrameworkElement
        {
            DependencyObject child = null;
            // Uses the same matching rule as GetChildByName but gathers every hit. As in
            // FindVisualChild, the descendants of a match are not searched, and an empty result is
            // a list, not null.
            var lst = new List<T>();
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);
                // 如果名称是正确的 也如果类型是正确的，就返回控件  
                if (child is T && ((T)child).Name == elementName || (string.IsNullOrEmpty(elementName) && child is T))
                {
                    lst.Add((T)child);
                }
                else
                {
                    var childItems = GetChildsByName<T>(child, elementName);
                    if (childItems != null)
                    {
                        lst.AddRange(childItems);
                    }
                }
            }
            return lst;
        }
    }
}
