/*
 * Closes the configurator by cancelling its model, and does nothing when no model is set.
 */
using SailPlayPlugin.App.Wpf.Base;
using SailPlayPlugin.App.Wpf.Models.Config;

namespace SailPlayPlugin.App.Wpf.ViewModels.Config
{
    public partial class MtsPremiumConfiguratorViewModel : BaseViewModel
    {
        public RelayCommand CloseCommand
        {
            get { return new RelayCommand(_ => { Model?.Cancel(); }); }
        }
    }
}
