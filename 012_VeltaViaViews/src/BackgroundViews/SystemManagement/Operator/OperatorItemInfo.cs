/*
 * Extends base_user_account with an IsChecked flag whose setter raises no change notification.
 */
using GarviTro;
namespace VeltaVia.Views.BackgroundViews.SystemManagement.Operator
{
   public class OperatorItemInfo : base_user_account
    {
       private bool _IsChecked;
       public bool IsChecked
       {
           get { return _IsChecked; }
           set { _IsChecked = value; }
       }
    }
}
