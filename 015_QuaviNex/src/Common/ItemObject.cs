/*
 * Adds an arbitrary extra object, Tag, to the key/value pair from TagObject. The three-argument
 * constructor chains to the two-argument one, which first sets Tag to null.
 */
using System;

namespace QuaviNex.Common
{
    public class ItemObject : TagObject
    {
        #region Property
        protected Object _Tag;
        #endregion Property
        #region Constructor
        /// <param name="keyName">name</param>
        /// <param name="value">value</param>
        /// <param name="tag">tag</param>
        public ItemObject(string keyName, Object value, Object tag)
            : this(keyName, value)
        {
            // This runs after the chained constructor has set _Tag to null, so the supplied tag
            // replaces that null.
            _Tag = tag;
        }
        /// <param name="keyName">name</param>
        /// <param name="value">value</param>
        public ItemObject(string keyName, Object value)
            : base(keyName, value)
        {
            _Tag = null;
        }
        public override string ToString()
        {
            // Only the key name is returned, so neither Value nor Tag appears in text output.
            return this.KeyName;
        }
        #endregion
        #region Public Variable
        public Object Tag { set => _Tag = value; get => _Tag; }
        #endregion
    }
}
