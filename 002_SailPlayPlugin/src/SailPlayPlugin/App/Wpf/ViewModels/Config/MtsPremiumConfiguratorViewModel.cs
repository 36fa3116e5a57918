using SailPlayPlugin.App.Wpf.Base;
using SailPlayPlugin.App.Wpf.Models.Config;

namespace SailPlayPlugin.App.Wpf.ViewModels.Config
{
    public class MtsPremiumConfiguratorViewModel : BaseViewModel
    {
        public MtsPremiumConfiguratorModel Model => base.Model as MtsPremiumConfiguratorModel;

        public RelayCommand CloseCommand
        {
            get { return new RelayCommand(_ => { Model?.ClosePopUp(); }); }
        }
    }
}
