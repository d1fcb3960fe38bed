/*
 * Loads a XAML resource dictionary named by code, e.g. "Dark" becomes "/Dark.xaml", and makes it
 * the application's only merged dictionary. A load error is shown in a message box and leaves
 * resources unchanged.
 */
using System;
using System.Windows;
namespace VeltaVia.Modules.ResourceManager
{
    internal class SkinLoader
    {
        private void LoadSkin(string code)
        {
            if (code == null)
            {
                return;
            }
            ResourceDictionary resourceDictionary = null;
            try
            {
                resourceDictionary = (Application.LoadComponent(new Uri("/" + code + ".xaml", UriKind.Relative)) as ResourceDictionary);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            if (resourceDictionary != null)
            {
                // Clearing removes every previously merged dictionary, so keys that
                // LanauageManager and HandDefine look up must exist in the new one.
                if (Application.Current.Resources.MergedDictionaries.Count > 0)
                {
                    Application.Current.Resources.MergedDictionaries.Clear();
                }
                Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
            }
        }
    }
}
