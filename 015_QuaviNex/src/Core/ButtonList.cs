/*
 * Keeps an ordered collection of IButtonInfo objects in an untyped ArrayList. Buttons enter only
 * through the two AddRange overloads, which both drop null entries. They can be looked up by Name,
 * copied out as an array, or exposed as the live internal list. A failed lookup returns a
 * NullButton instead of null.
 */
using System;
using System.Runtime.CompilerServices;
 

namespace QuaviNex.Core
{
    public class ButtonList : QuaviNex.Interfaces.IButtonList
    {
        /// <summary>
        /// 内部数组
        /// </summary>
        private System.Collections.IList ButtonArrays;

        /// <summary>
        /// 初始化
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ButtonList()
        {
            this.ButtonArrays = new System.Collections.ArrayList();
        }

        #region IButtonList 成员

        /// <summary>
        /// 添加一组按钮
        /// </summary>
        /// <param name="buttons">按钮参数</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddRange(QuaviNex.Interfaces.IButtonInfo[] buttons)
        {
            // A null buttons array throws when the loop starts; null elements inside it are
            // skipped, so the list never gains a null through this path.
            foreach (QuaviNex.Interfaces.IButtonInfo button in buttons)
                if (button != null)
                    this.ButtonArrays.Add(button);
        }

        /// <summary>
        /// 添加一组按钮
        /// </summary>
        /// <param name="buttons">按钮参数</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddRange(System.Collections.IList buttons)
        {
            // Each element is cast to IButtonInfo by the foreach. A non-button element throws
            // InvalidCastException, and the elements added before it stay in the list.
            foreach (QuaviNex.Interfaces.IButtonInfo button in buttons)
                if (button != null)
                    this.ButtonArrays.Add(button);
        }

        /// <summary>
        /// 通过名字得到一个按钮
        /// </summary>
        /// <param name="name">按钮名字</param>
        /// <returns>按钮信息</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public QuaviNex.Interfaces.IButtonInfo GetButtonByName(string name)
        {
            foreach (QuaviNex.Interfaces.IButtonInfo button in this.ButtonArrays)
            {
                // This is a linear scan in insertion order, so with duplicate names the earliest
                // added button wins.
                if (button.Name == name)
                    return button;
            }
            // A new NullButton instance is returned on every miss, so callers can use the result
            // without a null check.
            return new NullButton();
        }

        /// <summary>
        /// 返回一个数组
        /// </summary>
        /// <returns>按钮数组</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public QuaviNex.Interfaces.IButtonInfo[] ToArray()
        {
            QuaviNex.Interfaces.IButtonInfo[] buttons = new QuaviNex.Interfaces.IButtonInfo[this.ButtonArrays.Count];
            // The bound Count - 1 with <= covers every index once. An empty list yields a
            // zero-length array.
            for (Int32 i = 0; i <= this.ButtonArrays.Count - 1; i++)
                buttons[i] = (QuaviNex.Interfaces.IButtonInfo)this.ButtonArrays[i];
            return buttons;
        }

        /// <summary>
        /// 返回一个列表数组
        /// </summary>
        /// <returns>按钮数组</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Collections.IList ToList()
        {
            // This is the internal list itself, not a copy. Adding to it or removing from it
            // changes this ButtonList directly and skips the null filtering done by AddRange.
            return this.ButtonArrays;
        }

        #endregion
    }
}
