/*
 * Binds the MTS Premium configuration screen to its model: token and location fields, three stage
 * flags, and commands for keyboards, apply, cancel and clearing. Every value and action is
 * forwarded to MtsPremiumConfiguratorModel, so the model owns all state and the view model keeps
 * none. The constructor sets no model, so one must come from the base.
 */
using SailPlayPlugin.App.Wpf.Base;
using SailPlayPlugin.App.Wpf.Models.Config;

namespace SailPlayPlugin.App.Wpf.ViewModels.Config
{
	public partial class MtsPremiumConfiguratorViewModel : BaseViewModel
	{
        public new MtsPremiumConfiguratorModel Model => base.Model as MtsPremiumConfiguratorModel;

        public string AuthorizationToken
        {
            get => Model?.AuthorizationToken;
            set => Model.AuthorizationToken = value;
        }

        public string LocationId
        {
            get => Model?.LocationId;
            set => Model.LocationId = value;
        }

        public bool SuccessStage
        {
            get => Model?.SuccessStage ?? false;
            set => Model.SuccessStage = value;
        }

        public bool FailStage
        {
            get => Model?.FailStage  ?? false;
            set => Model.FailStage = value;
        }

        /// <summary>
        /// Read-only, and it defaults to true without a model, while the other two stage flags
        /// default to false.
        /// </summary>
        public bool DefaultStage => Model?.DefaultStage ?? true;

        public RelayCommand ShowAuthorizationTokenKeyboardCommand
                    => new RelayCommand(_ => { Model.ShowAuthorizationTokenKeyboard(); });

        public RelayCommand ShowLocationIdKeyboardCommand
                    => new RelayCommand(_ => { Model.ShowLocationIdKeyboard(); });

        /// <summary>
        /// Like the other commands here, this calls Model without a null check, so a model must be
        /// set before the command runs.
        /// </summary>
        public RelayCommand ApplyCommand
            => new RelayCommand(x => { Model.Apply(); });

        public RelayCommand CancelCommand
            => new RelayCommand(x => { Model.Cancel(); });

        public RelayCommand ClearingInputCommand
            => new RelayCommand(x => { Model.ClearingInput(); });

        public MtsPremiumConfiguratorViewModel()
        {
        }
    }
}
