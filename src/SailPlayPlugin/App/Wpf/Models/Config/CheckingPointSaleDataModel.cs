using SailPlayPlugin.App.Helpers;
using SailPlayPlugin.App.Wpf.Base;

namespace SailPlayPlugin.App.Wpf.Models.Config
{
	/// <summary>
	/// Provides presentation model for checking that plugin connected to correct mts point of sale.
	/// </summary>
	public class CheckingPointSaleDataModel : BaseModel
    {
	    private string _address;

	    public string Address
	    {
		    get => _address;
		    set
		    {
			    if (_address != value)
			    {
				    _address = value;
				    OnPropertyChanged(nameof(Address));
			    }
		    }
	    }

	    public CheckingPointSaleDataModel(string address)
	    {
		    RunLoadingOperation(() =>
			{
				Address = address;
			});
	    }

	    /// <summary>
	    /// Close window and do nothing.
	    /// </summary>
	    internal void Cancel()
        {
	        // Setting DialogResult to false makes the caller's ShowDialog return false, so nothing
	        // is saved.
	        ViewModel.Window.Dispatcher.Invoke(() =>
	        {
		        ViewModel.Window.DialogResult = false;
		        ViewModel.Window.Close();
	        });
        }

		/// <summary>
		/// Close window and apply changes.
		/// </summary>
		internal void Apply()
        {
	        ViewModel.Window.Dispatcher.Invoke(() =>
	        {
		        // The caller saves the configuration only when ShowDialog returns true.
		        ViewModel.Window.DialogResult = true;
		        ViewModel.Window.Close();
	        });
        }

        protected override void Dispose(bool disposing)
        {
	        base.Dispose(disposing);
        }
    }
}
