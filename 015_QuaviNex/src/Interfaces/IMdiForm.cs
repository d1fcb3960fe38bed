/*
 * Main window contract: a settable toolbar registrar, observers to notify, the main menu, and the
 * buttons RegisterMdiButtons prepares.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;

namespace QuaviNex.Interfaces
{
    public interface IMdiForm
    {
        IToolbarRegister MdiToolbar { get; set; }

        IObserver[] MdiObservers { get; }

        void RegisterMdiButtons();
        IList MdiButtons { get; }

        MenuStrip MainMenu { get; }

        void ShowModuleContainerForm();
    }
}
