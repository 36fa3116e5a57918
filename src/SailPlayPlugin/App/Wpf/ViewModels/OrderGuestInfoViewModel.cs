/*
 * Presents a guest's order profile: contact data, points and promo code entry, product and action
 * lists, order and points history pages, privileges and subscriptions. Each property forwards to
 * an OrderGuestInfoModel. Getters are null-safe and fall back to null, zero, false or Hidden,
 * while setters assume a model exists. Four sections are switched by Visibility values, and each
 * section's select command is disabled while that section is already Visible. History paging
 * commands take their enabled state from model flags.
 */
using SailPlayPlugin.App.Helpers;
using SailPlayPlugin.App.Models;
using SailPlayPlugin.App.Wpf.Base;
using SailPlayPlugin.App.Wpf.Models;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace SailPlayPlugin.App.Wpf.ViewModels
{
	public class OrderGuestInfoViewModel : BaseViewModel
	{
		/// <summary>
		/// Hides the base Model with a typed view; as yields null if the base holds a different
		/// model type.
		/// </summary>
		public new OrderGuestInfoModel Model => base.Model as OrderGuestInfoModel;

		/// <summary>
		/// Returns Guid.Empty when there is no model.
		/// </summary>
		public Guid OrderId => Model?.OrderId ?? Guid.Empty;

		public string Phone
		{
			get => Model?.Phone;
			set => Model.Phone = value;
		}

		public string Name
		{
			get => Model?.Name;
			set => Model.Name = value;
		}

		public string Tags
		{
			get => Model?.Tags;
			set => Model.Tags = value;
		}

		public string Promocode
		{
			get => Model?.Promocode;
			set => Model.Promocode = value;
		}

		public int Points
		{
			get => Model?.Points ?? 0;
			set => Model.Points = value;
		}

		public int Balance
		{
			get => Model?.Balance ?? 0;
			set => Model.Balance = value;
		}

		public bool IsPointsActivated
		{
			get => Model?.IsPointsActivated ?? false;
			set => Model.IsPointsActivated = value;
		}

		public bool IsPromocodeActivated
		{
			get => Model?.IsPromocodeActivated ?? false;
			set => Model.IsPromocodeActivated = value;
		}

		public Visibility EnabledBonusWriteOff
		{
			// Visibility values default to Hidden, which keeps the element's layout space, rather
			// than Collapsed.
			get => Model?.EnabledBonusWriteOff ?? Visibility.Hidden;
			set => Model.EnabledBonusWriteOff = value;
		}

		public Visibility GuestInfoVisibility
		{
			get => Model?.GuestInfoVisibility ?? Visibility.Hidden;
			set => Model.GuestInfoVisibility = value;
		}

		public Visibility OrdersHistoryVisibility
		{
			get => Model?.OrdersHistoryVisibility ?? Visibility.Hidden;
			set => Model.OrdersHistoryVisibility = value;
		}

		public Visibility PointsHistoryVisibility
		{
			get => Model?.PointsHistoryVisibility ?? Visibility.Hidden;
			set => Model.PointsHistoryVisibility = value;
		}

		public Visibility PrivilegeVisibility
		{
			get => Model?.PrivilegeVisibility ?? Visibility.Hidden;
			set => Model.PrivilegeVisibility = value;
		}

		public PromocodeHelper.PromocodeStatus PromocodeStatus
		{
			get => Model?.PromocodeStatus ?? PromocodeHelper.PromocodeStatus.Default;
			set => Model.PromocodeStatus = value;
		}

		public string PromocodeTitle
		{
			// Without a model, or when the model's title is null, this falls back to the localized
			// string_promocode text.
			get => Model?.PromocodeTitle ?? CultureHelper.GetCultureString("string_promocode");
			set => Model.PromocodeTitle = value;
		}

		/// <summary>
		/// True when the collection is missing or has zero items; with no model the collection
		/// reads null, so this is true.
		/// </summary>
		public bool IsFavoriteProductCollectionEmpty
		    => FavoriteProductCollection == null || !(FavoriteProductCollection.Count > 0);

		public bool IsBonusProductCollectionEmpty
		    => BonusProductCollection == null || !(BonusProductCollection.Count > 0);

		public bool IsRecommendationProductCollectionEmpty
		    => RecommendationProductCollection == null || !(RecommendationProductCollection.Count > 0);

		public bool IsPersonalActionCollectionEmpty
		    => PersonalActionCollection == null || !(PersonalActionCollection.Count > 0);

		public ObservableCollection<Product> FavoriteProductCollection
		{
			get => Model?.FavoriteProductCollection;
			set => Model.FavoriteProductCollection = value;
		}

		public ObservableCollection<Product> BonusProductCollection
		{
			get => Model?.BonusProductCollection;
			set => Model.BonusProductCollection = value;
		}

		public ObservableCollection<Product> RecommendationProductCollection
		{
			get => Model?.RecommendationProductCollection;
			set => Model.RecommendationProductCollection = value;
		}

		public ObservableCollection<MarketingAction> PersonalActionCollection
		{
			get => Model?.PersonalActionCollection;
			set => Model.PersonalActionCollection = value;
		}

		public ObservableCollection<OrderHistory> OrdersHistoryView
			=> Model?.OrdersHistoryView;

		public ObservableCollection<PointsHistory> PointsHistoryView
			=> Model?.PointsHistoryView;

		public ObservableCollection<PrivilegeItem> PrivilegeItemCollection
			=> Model?.PrivilegeItemCollection;

		public ObservableCollection<SubscriptionItem> SubscriptionItemCollection
			=> Model?.SubscriptionItemCollection;

		public int OrdersHistoryIndexView => Model?.OrdersHistoryIndexView ?? 0;

		public int PointsHistoryIndexView => Model?.PointsHistoryIndexView ?? 0;

		/// <summary>
		/// Unlike the other commands, this passes the model's methods as delegates at the moment
		/// the property is read, so Model must be non-null then, not just when the command runs.
		/// </summary>
		public RelayCommand<string> AddProductCommand
			=> new RelayCommand<string>(Model.AddProduct, Model.CanAddProduct);

		/// <summary>
		/// Each command property builds a new RelayCommand on every read; nothing is cached.
		/// </summary>
		public RelayCommand BackCommand
			=> new RelayCommand(x => { Model?.GoToBack(); });

		public RelayCommand ToOrderCommand
			=> new RelayCommand(x => { Model?.ToOrder(); });

		public RelayCommand PointsKeyboardCommand
			=> new RelayCommand(x => { Model?.ShowPointsKeyboard(); });

		public RelayCommand PromocodeKeyboardCommand
			=> new RelayCommand(x => { Model?.ShowPromocodeKeyboard(); });

		public RelayCommand PointsActivateCommand
			=> new RelayCommand(x => { Model?.PointsActivate(); });

		/// <summary>
		/// Exposed without the Command suffix, so bindings must use the name ClearPoints as
		/// written.
		/// </summary>
		public RelayCommand ClearPoints
			=> new RelayCommand(x => { Model?.ClearPoints(); });

		public RelayCommand PromocodeActivateCommand
			=> new RelayCommand(x => { Model?.PromocodeActivate(); });

		public RelayCommand RemovePromocode
			=> new RelayCommand(x => { Model?.RemovePromocode(); });

		/// <summary>
		/// Disabled while guest info is already Visible. With no model the visibility reads Hidden,
		/// so the command is enabled but its action does nothing.
		/// </summary>
		public RelayCommand GuestInfoSelectCommand
			=> new RelayCommand(x => { Model?.GuestInfoSelect(); },
				x => GuestInfoVisibility != Visibility.Visible);

		/// <summary>
		/// Can run only while the model's IsLastOrdersHistoryView is true, and never without a
		/// model.
		/// </summary>
		public RelayCommand UpOrdersHistoryIndexViewCommand =>
			new RelayCommand(x =>
			{
				Model?.UpOrdersHistoryIndexView();
			}, x => Model?.IsLastOrdersHistoryView ?? false);

		/// <summary>
		/// Can run only while IsFirstOrdersHistoryView is true.
		/// </summary>
		public RelayCommand DownOrdersHistoryIndexViewCommand =>
			new RelayCommand(x =>
			{
				Model?.DownOrdersHistoryIndexView();
			}, x => Model?.IsFirstOrdersHistoryView ?? false);

		public RelayCommand OrdersHistorySelectCommand
			=> new RelayCommand(x => { Model?.OrdersHistorySelect(); },
				x => OrdersHistoryVisibility != Visibility.Visible);

		/// <summary>
		/// Points history follows the same pattern: enabled by IsLastPointsHistoryView, and
		/// disabled without a model.
		/// </summary>
		public RelayCommand UpPointsHistoryIndexViewCommand =>
			new RelayCommand(x =>
			{ 
				Model?.UpPointsHistoryIndexView();
			}, x => Model?.IsLastPointsHistoryView ?? false);

		public RelayCommand DownPointsHistoryIndexViewCommand =>
			new RelayCommand(x =>
			{
				Model?.DownPointsHistoryIndexView();
			}, x => Model?.IsFirstPointsHistoryView ?? false);

		public RelayCommand PointsHistorySelectCommand
			=> new RelayCommand(x => { Model?.PointsHistorySelect(); },
				x => PointsHistoryVisibility != Visibility.Visible);

		public RelayCommand PrivilegeSelectCommand
			=> new RelayCommand(x => { Model?.PrivilegeSelect(); },
				x => PrivilegeVisibility != Visibility.Visible);
		
		/// <summary>
		/// Keeps a model already set by the base; otherwise creates an empty OrderGuestInfoModel so
		/// the getters have a source.
		/// </summary>
		public OrderGuestInfoViewModel() => base.Model = base.Model ?? new OrderGuestInfoModel();
	}
}
