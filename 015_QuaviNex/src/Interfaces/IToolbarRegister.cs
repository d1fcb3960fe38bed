/*
 * Creates buttons and separators as IButtonInfo, then registers a list of them; because it is
 * IDisposable, its owner must dispose it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
namespace QuaviNex.Interfaces
{
    public interface IToolbarRegister:IDisposable
    {
        void RegisteButton(IList buttons);

        IButtonInfo CreateSeperator();
        IButtonInfo CreateButton(string name, string caption, Bitmap image, Size size, OnButtonClick clickEvent);
    }
}
