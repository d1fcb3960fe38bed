/*
 * Notify takes no arguments, so observers must read any changed state themselves.
 */
using System;

namespace QuaviNex.Interfaces
{
    public interface IObserver
    {
        void Notify();
    }

}
