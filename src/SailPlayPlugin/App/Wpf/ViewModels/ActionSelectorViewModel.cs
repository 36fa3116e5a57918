/*
 * Backs the action selection form of an order. Each command forwards to a navigation method on
 * ActionSelectorModel, and the check-in, promocode and to-order commands then record which button
 * was pressed. That record lives in the shared plugin cache under the order id, so another view
 * model for the same order can read it back while the entry is alive.
 */
using System;
using System.Windows;
using SailPlayPlugin.App.Helpers;
using SailPlayPlugin.App.Wpf.Base;
using SailPlayPlugin.App.Wpf.Models;

namespace SailPlayPlugin.App.Wpf.ViewModels
{
    public class ActionSelectorViewModel : BaseViewModel
    {
        /// <summary>
        /// These are the buttons whose press is recorded; the registration, new card, bonus and
        /// close commands leave the record untouched.
        /// </summary>
        public enum ActionSelectorButton
        {
            Checkin,
            Promocode,
            ToOrder
        }

        /// <summary>
        /// Последняя выбраная кнопка на форме выбора действия
        /// </summary>
        public ActionSelectorButton? LastPressedButton
        {
            // The cache key is the order id as a string, so each order keeps its own last button.
            get => PluginContext.AppCache.Get<ActionSelectorButton?>(Model?.OrderId.ToString());
            // Each write replaces the entry and restarts its absolute expiry of 30 seconds, e.g. a
            // press at second 0 is kept until second 30.
            set => PluginContext.AppCache.Add(Model?.OrderId.ToString(), value,
                new Microsoft.Extensions.Caching.Memory.MemoryCacheEntryOptions
                {
                    AbsoluteExpiration = DateTimeOffset.Now.AddSeconds(30)
                });
        }

        /// <summary>
        /// Null when no model is set or the model is not an ActionSelectorModel.
        /// </summary>
        public ActionSelectorModel Model => base.Model as ActionSelectorModel;

        /// <summary>
        /// Also true when Model itself is null.
        /// </summary>
        public Boolean IsEmptyViewManager => Model?.ViewManager == null;

        public Boolean EnabledMtsPremium => PluginContext.Config.EnabledMtsPremium;

        public RelayCommand GuestRegistrationCommand
        {
            get { return new RelayCommand(_ => { Model.GoToRegistrationPopUp(); }); }
        }

        public RelayCommand NewCardCommand
        {
            get { return new RelayCommand(_ => { Model.GoToNewCardPopUp(); }); }
        }

        public RelayCommand CheckinCommand
        {
            get
            {
                return new RelayCommand(_ =>
                {
                    Model.GoToCheckInPopUp();
                    // The button is recorded only after navigation returns, so a call that throws
                    // leaves the previous button in place.
                    SetLastPressedButton(ActionSelectorButton.Checkin);
                });
            }
        }

        public RelayCommand PromocodeCommand
        {
            get
            {
                return new RelayCommand(_ =>
                {
                    Model.GoToPromocodePopUp();
                    SetLastPressedButton(ActionSelectorButton.Promocode);
                });
            }
        }

        public RelayCommand MtsBonusCommand
        {
            get { return new RelayCommand(_ => { Model.GoToMtsBonusPopUp(); }); }
        }

        public RelayCommand ToOrderCommand
        {
            get
            {
                return new RelayCommand(_ =>
                {
                    Model.ToOrder();
                    SetLastPressedButton(ActionSelectorButton.ToOrder);
                });
            }
        }

        public RelayCommand CloseCommand
        {
            get { return new RelayCommand(_ => { Model.Close(); }); }
        }

        private void SetLastPressedButton(ActionSelectorButton button)
        {
            LastPressedButton = button;
        }
    }
}
