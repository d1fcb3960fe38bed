using System;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Markup;
using System.ComponentModel;
using GarviTro;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Models.Model;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl
{
	public partial class Checkout_NewHandProductListUCtrl : UserControl, INotifyPropertyChanged, IComponentConnector, IStyleConnector
	{
		private sealed partial class Sif2oAgfVfO7jRlMNF6
		{
			/// <summary>
			/// Each predicate reads a captured field on every call, so changes to that field affect
			/// later matches.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool MatchesDishesKey(SellProductInfoModel e)
			{
				return e.PrestoreItem.v_dishes_key == Ri9uk4HOe1T.v_relevance_key;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool MatchesPrestorePk(SellProductInfoModel e)
			{
				return e.PrestoreItem.pk == Ri9uk4HOe1T.pk;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool HasMatchingPrestorePk(SellProductInfoModel e)
			{
				// Null check on PrestoreItem lets this predicate run over products with no prepaid
				// item; MatchesPrestorePk and MatchesDishesKey throw on those instead.
				return (object)e.PrestoreItem != null && e.PrestoreItem.pk == Ri9uk4HOe1T.pk;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool MatchesGuid(SellProductInfoModel e)
			{
				return e.Guid == HIcukTNMAmg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void CopyCheckedState(SellProductInfoModel e)
			{
				e.IsChecked = HIcukTNMAmg.IsChecked;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool IsRelatedToProduct(SellProductInfoModel e)
			{
				// Selects products whose RelevanceGuid points at this product, that is, its
				// dependants.
				return e.RelevanceGuid == HIcukTNMAmg.Guid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void CopyCheckedStateToRelated(SellProductInfoModel e)
			{
				e.IsChecked = HIcukTNMAmg.IsChecked;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool SharesRelevance(SellProductInfoModel e)
			{
				// Matches both siblings sharing the same relevance link and the product this one
				// is linked to, so checking any linked item updates the whole group.
				return e.RelevanceGuid == HIcukTNMAmg.RelevanceGuid || e.Guid == HIcukTNMAmg.RelevanceGuid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void CopyCheckedStateToSharing(SellProductInfoModel e)
			{
				e.IsChecked = HIcukTNMAmg.IsChecked;
			}
		}

		private sealed class ProductGuidMatcher
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool MatchesGuid(SellProductInfoModel e)
			{
				return e.Guid == Product.Guid;
			}

			public SellProductInfoModel Product;
		}

		private sealed class ProductLowerGuidMatcher
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool MatchesGuid(SellProductInfoModel e)
			{
				// Compares the capitalised Guid of each item against the lowercase guid member of
				// Product, unlike ProductGuidMatcher, which uses Guid on both sides.
				return e.Guid == Product.guid;
			}

			public SellProductInfoModel Product;
		}

		private sealed class HandRoomMatcher
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool MatchesRoom(ListHandModel e)
			{
				// Tag is converted with ToString on every call, so a button with a null Tag throws
				// here; RoomId must hold the same text as the tag.
				return e.RoomId == RoomButton.Tag.ToString();
			}

			public Button RoomButton;
		}

		private sealed class HandInfoMatcher
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool MatchesPk(base_hand_info e)
			{
				return e.pk == Hand.pk;
			}

			public base_hand_info Hand;
		}

		private sealed class HandInfoPkMatcher
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool MatchesPk(base_hand_info e)
			{
				return e.pk == Hand.pk;
			}

			public base_hand_info Hand;
		}


	}
}
