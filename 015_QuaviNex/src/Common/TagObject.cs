/*
 * Holds a named value with public setters, so both the key and the value can change after
 * construction; ItemObject builds on this class.
 */
using System;

namespace QuaviNex.Common
{
    public class TagObject
    {
        #region Method
        /// <summary>
        /// TagObject
        /// </summary>
        public TagObject()
        {
        }
        /// <param name="keyName">keyName</param>
        /// <param name="value">value</param>
        public TagObject(string keyName, Object value)
        {
            KeyName = keyName;
            Value = value;
        }
        public Object Value { set; get; }
        #endregion
        #region Override
        public string KeyName { set; get; }
        /// <summary>
        /// ToString
        /// </summary>
        public override string ToString()
        {
            // The key is returned, not the value; it is null when the parameterless constructor
            // was used and KeyName was never set.
            return this.KeyName;
        }
        #endregion

    }

}
