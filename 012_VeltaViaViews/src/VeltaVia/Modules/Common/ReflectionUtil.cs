/*
 * Reads and writes fields and properties and invokes methods on any object by member name. Most
 * helpers search with REFLECTION_ALL, which reaches private and static members but only those
 * declared on the object's runtime type itself, so members inherited from a base class are not
 * found. GetProperty works differently: it scans public properties, inherited ones included. It
 * can redirect a lookup into a nested object or a DataRowView row, and it rounds some results to
 * two decimals. No state is kept between calls.
 */
using rx3yOOWEHP65iZQubr8;
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;

namespace VeltaVia.Modules.Common
{
    public sealed class ReflectionUtil
    {
        /// <summary>
        /// DeclaredOnly limits every lookup that uses this set to members declared by obj.GetType()
        /// itself, so a field declared on a base class yields a null FieldInfo here.
        /// </summary>
        private const BindingFlags REFLECTION_ALL = BindingFlags.NonPublic |
                                                    BindingFlags.Public |
                                                    BindingFlags.Static |
                                                    BindingFlags.Instance |
                                                    BindingFlags.DeclaredOnly;

        /// <summary>
        /// The constructor is private, so the class is used only through its static members.
        /// </summary>
        private ReflectionUtil()
        {
        }

        public static object InvokeMethod(object obj, string methodName, object[] args)
        {
            object result = null;
            Type type = obj.GetType();
            // With InvokeMethod and no binder, the default binder chooses an overload from the
            // runtime types of args. A null obj fails at GetType before any lookup happens.
            result = type.InvokeMember(methodName, REFLECTION_ALL | BindingFlags.InvokeMethod, null, obj, args);
            return result;
        }

        public static void SetField(object obj, string name, object value)
        {
            FieldInfo fi = obj.GetType().GetField(name, REFLECTION_ALL);
            // Convert.ChangeType cannot target Nullable<T>, so the underlying T is used instead:
            // for an int? field, the string "5" becomes the int 5 before it is stored. The value
            // has to be convertible to that type, and a field name that is not found leaves fi
            // null, so this line throws.
            object fieldValue = Convert.ChangeType(value, Nullable.GetUnderlyingType(fi.FieldType) ?? fi.FieldType);
            fi.SetValue(obj, fieldValue);
        }

        public static object GetField(object obj, string name)
        {
            // A name not declared on the runtime type leaves fi null, and GetValue then throws
            // instead of returning null.
            FieldInfo fi = obj.GetType().GetField(name, REFLECTION_ALL);
            return fi.GetValue(obj);
        }

        public static void SetProperty(object obj, string name, object value)
        {
            PropertyInfo fi = obj.GetType().GetProperty(name, REFLECTION_ALL);
            // This uses the same conversion as SetField, so a nullable property receives its
            // underlying type. The null index argument means it only works for properties without
            // indexers.
            object fieldValue = Convert.ChangeType(value, Nullable.GetUnderlyingType(fi.PropertyType) ?? fi.PropertyType);
            fi.SetValue(obj, fieldValue, null);
        }
        /// <summary>
        /// 根据属性名获取对象属性
        /// 可通过DataRowView对象获取属性值
        /// </summary>
        /// <param name="obj">对象</param>
        /// <param name="name">属性名</param>
        /// <returns>返回obj对象对应的属性的值</returns>
        public static object GetProperty(object obj, string name)
        {
            // The result stays null when no property matches, so a caller cannot tell a missing
            // property from one whose value is null.
            object fieldValue = null;
            Type type = obj.GetType();
            bool isObjectType = false;
            // Unlike the other helpers, this uses GetProperties() with default flags: public
            // instance and static properties, inherited ones included. Branch order matters: a
            // property whose name is in the fixed list below is always treated as a container,
            // even if it also equals name.
            foreach (PropertyInfo fi in type.GetProperties())
            {
                string fiName = fi.Name;
                // A property with one of these fixed names is treated as a container, and its own
                // value is searched for the requested property.
                if (fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(356540) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234560) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234580) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234534) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484052) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(21920) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484084) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(446088) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(292518) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(163468) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(235018) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(237522) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484106) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(22538) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(243276) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(104106) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(251698) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484126) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(162724) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(260704) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(302120) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484168) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484202) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484238) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484260) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484284) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484318) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(29236) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(261012) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(258314) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484346) ||
                    fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(259898))
                {
                    // These removals rewrite the parameter name itself. Every later comparison in
                    // the loop, and the rounding check after it, see the stripped form.
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234130), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484394), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484418), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484440), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484470), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234156), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484498), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484542), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484568), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484590), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484628), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484656), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484680), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484712), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484734), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484768), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484810), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484844), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484888), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484932), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(484962), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485006), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485042), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485080), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485104), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485130), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485166), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485196), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485220), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485252), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485306), "");
                    name = name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485356), "");
                    //这里是对象兼容
                    object monut = fi.GetValue(obj, null);
                    // A null container, or one without a public property of the stripped name, is
                    // skipped, and the scan moves on to the next property.
                    if (monut != null)
                    {
                        Type type1 = monut.GetType();
                        foreach (PropertyInfo fi1 in type1.GetProperties())
                        {
                            if (fi1.Name == name)
                            {
                                fieldValue = fi1.GetValue(monut, null);
                                isObjectType = true;
                                break;
                            }
                        }
                        // The outer loop stops only after a nested hit, so a later container or a
                        // direct match can still be tried when this container had no such
                        // property.
                        if (isObjectType) break;
                    }
                }
                else if (fiName == name)
                {
                    fieldValue = fi.GetValue(obj, null);
                    if (fieldValue != null)
                    {
                        if (fi.PropertyType != null)
                        {
                            if (!string.IsNullOrEmpty(fi.PropertyType.Name))
                            {
                                // When the property type name, upper-cased, equals the fixed
                                // string, the value goes through its string form and is rounded to
                                // two decimals.
                                if (fi.PropertyType.Name.ToUpper() == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485384))
                                {
                                    decimal monut = 0;
                                    // If parsing fails, TryParse leaves monut at 0, so the
                                    // returned value becomes 0 instead of the original.
                                    decimal.TryParse(fieldValue.ToString(), out monut);
                                    fieldValue = Math.Round(monut, 2);
                                }
                            }
                        }
                    }
                    // An exact name match ends the scan even when its value is null, so no later
                    // property can override it.
                    break;
                }
                else if(fiName == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(485402))
                {
                    // This branch fires on a property with a fixed name. Only when obj is a
                    // DataRowView is the requested name read as a column of the underlying row. It
                    // does not break, so a later exact or container match can still replace the
                    // cell value.
                    var dvObj = obj as DataRowView;
                    if(dvObj!=null)
                    {
                        var row = dvObj.Row;
                        if(row != null)
                        {
                            if(row.Table.Columns.Contains(name))
                            {
                                // A database null comes back as DBNull.Value rather than null. Its
                                // string form is empty, so it fails to parse and the rounding step
                                // below leaves it unchanged.
                                fieldValue = row[name];
                            }
                        }
                    }
                }
            }
            if (fieldValue != null)
            {
                // The test is whether the requested name, possibly stripped, contains either fixed
                // substring once lower-cased; it does not matter which branch produced the value.
                // Only text that parses as a decimal is rounded: "12.345" becomes 12.34m, because
                // Math.Round rounds a midpoint to even by default, while "abc" stays a string.
                if (name.ToLower().Contains(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(126180)) || name.ToLower().Contains(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(92510)))
                {
                    decimal temp = 0;
                    bool res = decimal.TryParse(fieldValue.ToString(), out temp);
                    if (res)
                    {
                        // Rounding replaces the original object with a decimal, so a caller
                        // reading a string or double property gets a decimal back.
                        fieldValue = Math.Round(temp, 2);
                    }
                }
            }
            return fieldValue;
        }
        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns></returns>
        public static string GetProperties(object obj)
        {
            StringBuilder sb = new StringBuilder();
            // REFLECTION_ALL includes private and static properties declared on the runtime type,
            // but leaves out inherited ones.
            PropertyInfo[] pis = obj.GetType().GetProperties(REFLECTION_ALL);
            foreach (PropertyInfo pi in pis)
            {
                sb.Append(pi.Name);
                sb.Append(": ");
                // A null value appends nothing, so properties A = 1 and B = null give "A: 1, B: ,
                // ". Every entry, the last included, ends with ", ", and an object with no such
                // properties gives an empty string.
                sb.Append(pi.GetValue(obj, null));
                sb.Append(", ");
            }
            return sb.ToString();
        }
    }
}
