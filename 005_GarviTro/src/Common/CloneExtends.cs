/*
 * Copies public property values into fresh instances by reflection, for one object or for each
 * item of a list. Each copy comes from the type's public parameterless constructor. Every public
 * property whose source value is non-null is then set on the copy. A value already of the
 * property's type is assigned as-is, so referenced objects are shared with the source; other
 * values go through Convert.ChangeType. DeepCloneList repeats these steps but logs failures
 * instead of throwing.
 */
namespace GarviTro.Common
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;
	using System.Runtime.CompilerServices;
    using QuaviNex.Log;

    public static class CloneExtends
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static T DeepCloneObject<T>(this T t)
		where T : class
		{
			// Activator.CreateInstance<T> needs a public parameterless constructor. This method
			// has no catch, so a failure here, in a getter or in a setter ends the whole clone.
			T t1 = Activator.CreateInstance<T>();
			PropertyInfo[] properties = t1.GetType().GetProperties();
			int i = 0;
			while (i < properties.Length)
			{
				PropertyInfo propertyInfo = properties[i];
				if (!propertyInfo.PropertyType.IsGenericType || !propertyInfo.PropertyType.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
				{
					// A null source value is skipped, so the copy keeps whatever its constructor
					// assigned.
					if (propertyInfo.GetValue(t, null) != null)
					{
						object value = propertyInfo.GetValue(t, null);
						propertyInfo.SetValue(t1, propertyInfo.PropertyType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, propertyInfo.PropertyType), null);
					}
				}
				else
				{
					// A non-null boxed Nullable<X> holds a plain X. It is converted to X and boxed
					// back by SetValue, so an int? of 5 is set as Int32 5.
					NullableConverter nullableConverter = new NullableConverter(propertyInfo.PropertyType);
					if (propertyInfo.GetValue(t, null) != null)
					{
						propertyInfo.SetValue(t1, Convert.ChangeType(propertyInfo.GetValue(t, null), nullableConverter.UnderlyingType), null);
					}
				}
				i++;
			}
			return t1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IList<T> DeepCloneList<T>(this IList<T> tList)
		where T : class
		{
			IList<T> ts = new List<T>();
            // A null tList throws from this foreach, and no catch covers it.
            foreach (T t in tList)
            {
                // If creating an instance fails, that element is dropped from the result. The
                // other elements keep their input order.
                try
                {
                    T t1 = Activator.CreateInstance<T>();
                    PropertyInfo[] properties = t1.GetType().GetProperties();
                    int i = 0;
                    while (i < properties.Length)
                    {
                        PropertyInfo propertyInfo = properties[i];
                        // Per-property failures are logged and skipped, so the remaining
                        // properties are still copied. Examples are a property with no setter, or
                        // a null element whose instance getters throw.
                        try
                        {
                            propertyInfo.GetValue(t, null);
                            if (propertyInfo.PropertyType.IsGenericType && propertyInfo.PropertyType.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
                            {
                                NullableConverter nullableConverter = new NullableConverter(propertyInfo.PropertyType);
                                if (propertyInfo.GetValue(t, null) != null)
                                {
                                    propertyInfo.SetValue(t1, Convert.ChangeType(propertyInfo.GetValue(t, null), nullableConverter.UnderlyingType), null);
                                }
                            }
                            else if (propertyInfo.GetValue(t, null) != null)
                            {
                                object value = propertyInfo.GetValue(t, null);
                                propertyInfo.SetValue(t1, propertyInfo.PropertyType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, propertyInfo.PropertyType), null);
                            }
                        }
                        catch (Exception exception2)
                        {
                            Exception exception1 = exception2;
                            // Reflection wraps getter and setter exceptions in
                            // TargetInvocationException, so the inner message is logged when there
                            // is one.
                            String message = (exception1.InnerException == null ? exception1.Message : exception1.InnerException.Message);
							LogHelper.WriteErrorLog(typeof(CloneExtends), "错误信息：" + message, exception1);
                        }
                        i++;
                    }
                    ts.Add(t1);
                }
                catch (Exception exception4)
                {
                    Exception exception3 = exception4;
                    String str = (exception3.InnerException == null ? exception3.Message : exception3.InnerException.Message);
					LogHelper.WriteErrorLog(typeof(CloneExtends), "错误信息：" + str, exception3);
                }
            }
			return ts;
		}
	}
}
